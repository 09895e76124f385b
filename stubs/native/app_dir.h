/* Finds the folder of the running program (Application.StartupPath): DHSCALE_DIR when set,
 * else the folder of the first non-option argument of "mono [options] X.exe", else the
 * folder of the executable itself. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>
#include <libgen.h>
#include <limits.h>

static void app_dir(char *out, size_t n)
{
    char cmd[8192], exe[PATH_MAX], tmp[PATH_MAX], *arg, *pick = NULL;
    const char *env = getenv("DHSCALE_DIR");
    size_t len = 0;
    ssize_t l;
    FILE *f;
    if (env && *env) { snprintf(out, n, "%s", env); return; }
    l = readlink("/proc/self/exe", exe, sizeof exe - 1);
    exe[l > 0 ? l : 0] = 0;
    if (strncmp(basename(strcpy(tmp, exe)), "mono", 4) == 0 && (f = fopen("/proc/self/cmdline", "rb"))) {
        len = fread(cmd, 1, sizeof cmd - 1, f);
        fclose(f);
        cmd[len] = 0;
        for (arg = cmd + strlen(cmd) + 1; arg < cmd + len; arg += strlen(arg) + 1)
            if (*arg != '-') { pick = arg; break; }
    }
    if (!pick || !realpath(pick, tmp)) strcpy(tmp, exe);
    snprintf(out, n, "%s", dirname(tmp));
}
