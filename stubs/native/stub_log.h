/* Shared by the scale stand-ins: appends one line to the scale log, the file named by
 * SCALE_STUB_LOG (default scales.log in the working folder), and tells whether an address
 * is listed in SCALE_STUB_REFUSE (comma-separated addresses whose connection is refused). */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <stdarg.h>

static void stub_log(const char *fmt, ...)
{
    const char *name = getenv("SCALE_STUB_LOG");
    FILE *f = fopen(name && *name ? name : "scales.log", "a");
    va_list ap;
    if (!f) return;
    va_start(ap, fmt);
    vfprintf(f, fmt, ap);
    va_end(ap);
    fputc('\n', f);
    fclose(f);
}

static int stub_refused(const char *ip)
{
    const char *list = getenv("SCALE_STUB_REFUSE"), *p;
    size_t n = strlen(ip);
    if (!list || !n) return 0;
    for (p = list; (p = strstr(p, ip)) != NULL; p += n)
        if ((p == list || p[-1] == ',') && (p[n] == 0 || p[n] == ','))
            return 1;
    return 0;
}
