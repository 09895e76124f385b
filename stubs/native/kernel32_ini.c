/* Stand-in for the kernel32 INI calls GetPrivateProfileString and
 * WritePrivateProfileString (Windows only), as DllImport("kernel32") in API.cs,
 * CommonFun.cs and httpDown.cs declares them. Built as libkernel32.so beside
 * NorlaDor.exe, where Mono finds it. Reads and writes real INI files; strings
 * arrive as UTF-8, and backslashes in the path are taken as folder separators. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <ctype.h>

static void unix_path(const char *in, char *out, size_t n)
{
    size_t i;
    for (i = 0; in[i] && i + 1 < n; i++) out[i] = in[i] == '\\' ? '/' : in[i];
    out[i] = 0;
}

static char *trim(char *s)
{
    char *e;
    while (*s == ' ' || *s == '\t') s++;
    e = s + strlen(s);
    while (e > s && isspace((unsigned char)e[-1])) *--e = 0;
    return s;
}

static char *read_all(const char *path, long *len)
{
    FILE *f = fopen(path, "rb");
    char *buf;
    if (!f) return NULL;
    fseek(f, 0, SEEK_END);
    *len = ftell(f);
    fseek(f, 0, SEEK_SET);
    buf = malloc(*len + 1);
    *len = (long)fread(buf, 1, *len, f);
    buf[*len] = 0;
    fclose(f);
    return buf;
}

/* 1 when the line opens section sec, 0 for another section, -1 for no section header. */
static int is_section(char *line, const char *sec)
{
    char *t = trim(line), *e;
    if (*t != '[' || !(e = strchr(t, ']'))) return -1;
    *e = 0;
    return strcasecmp(trim(t + 1), sec) == 0;
}

static int blank(const char *line)
{
    return line[strspn(line, " \t\r")] == 0;
}

static const char *skip_bom(const char *s)
{
    return strncmp(s, "\xEF\xBB\xBF", 3) == 0 ? s + 3 : s;
}

static int key_of(char *line, const char *key, char **val)
{
    char *eq = strchr(line, '=');
    if (!eq || *trim(line) == ';') return 0;
    *eq = 0;
    if (strcasecmp(trim(line), key) != 0) { *eq = '='; return 0; }
    *val = trim(eq + 1);
    return 1;
}

long GetPrivateProfileString(const char *sec, const char *key, const char *def,
                             char *buf, int size, const char *file)
{
    char path[4096], *data, *line, *next, *val = NULL;
    const char *res = def ? def : "";
    long len;
    int in = 0, s;
    if (size <= 0) return 0;
    unix_path(file ? file : "", path, sizeof path);
    data = read_all(path, &len);
    if (data && sec && key) {
        for (line = (char *)skip_bom(data); line; line = next) {
            next = strchr(line, '\n');
            if (next) *next++ = 0;
            if ((s = is_section(line, sec)) >= 0) { in = s; continue; }
            if (in && key_of(line, key, &val)) { res = val; break; }
        }
    }
    strncpy(buf, res, size - 1);
    buf[size - 1] = 0;
    free(data);
    return (long)strlen(buf);
}

long WritePrivateProfileString(const char *sec, const char *key, const char *val, const char *file)
{
    char path[4096], *data, *p, **lines, *copy, *v;
    long len = 0, n = 0, i, start = -1, end = -1, hit = -1;
    int s;
    FILE *f;
    if (!sec || !file) return 0;
    unix_path(file, path, sizeof path);
    data = read_all(path, &len);
    if (!data) data = calloc(1, 1);
    lines = malloc(sizeof(char *) * (len + 2));
    for (p = (char *)skip_bom(data); *p; ) {          /* split into lines, dropping CR/LF */
        lines[n++] = p;
        p += strcspn(p, "\n");
        if (*p) *p++ = 0;
        if (p - 2 >= lines[n - 1] && p[-2] == '\r') p[-2] = 0;
    }
    for (i = 0; i < n; i++) {       /* find the section, its end and the key */
        copy = strdup(lines[i]);
        s = is_section(copy, sec);
        free(copy);
        if (s >= 0 && start >= 0 && end < 0) end = i;
        if (s == 1 && start < 0) start = i;
        if (start >= 0 && end < 0 && i > start && key) {
            copy = strdup(lines[i]);
            if (hit < 0 && key_of(copy, key, &v)) hit = i;
            free(copy);
        }
    }
    if (start >= 0 && end < 0) end = n;
    while (start >= 0 && end > start + 1 && blank(lines[end - 1])) end--;
    if (!(f = fopen(path, "wb"))) { free(lines); free(data); return 0; }
    if (skip_bom(data) != data) fputs("\xEF\xBB\xBF", f);
    for (i = 0; i < n; i++) {
        if (!key && start >= 0 && i >= start && i < end) continue;      /* NULL key deletes the section */
        if (i == hit) { if (val) fprintf(f, "%s=%s\r\n", key, val); continue; } /* NULL value deletes the key */
        if (i == end && hit < 0 && key && val) fprintf(f, "%s=%s\r\n", key, val);
        fprintf(f, "%s\r\n", lines[i]);
    }
    if (key && val && hit < 0 && (start < 0 || end == n)) {
        if (start < 0) fprintf(f, "[%s]\r\n", sec);
        fprintf(f, "%s=%s\r\n", key, val);
    }
    fclose(f);
    free(lines);
    free(data);
    return 1;
}
