/* Stand-in for AclasSDKConsole.exe (the Aclas scale loader), built as
 * AclasSDK/AclasSDKConsole.exe beside NorlaDor.exe, where SysGoodsScale.DingJian_SDK_PLU_Run
 * starts it with "-h IP -t Down -b PLU -n FILE -f Ansi". No scale is contacted: the
 * arguments, the file named by -n (backslashes taken as folder separators) and each of its
 * rows are written to the scale log (stub_log.h). Exit code 1 for a refused address or a
 * missing file, else 0. */
#include "stub_log.h"

int main(int argc, char **argv)
{
    const char *host = "", *file = "";
    char args[8192] = "", path[4096], line[8192], *s;
    int i, rows = 0;
    FILE *f;
    for (i = 1; i < argc; i++) {
        strncat(args, " ", sizeof args - strlen(args) - 1);
        strncat(args, argv[i], sizeof args - strlen(args) - 1);
        if (i + 1 < argc && strcmp(argv[i], "-h") == 0) host = argv[i + 1];
        if (i + 1 < argc && strcmp(argv[i], "-n") == 0) file = argv[i + 1];
    }
    stub_log("DJ AclasSDKConsole%s", args);
    if (stub_refused(host)) { stub_log("DJ %s refused", host); return 1; }
    for (i = 0; file[i] && i < (int)sizeof path - 1; i++) path[i] = file[i] == '\\' ? '/' : file[i];
    path[i] = 0;
    if (!(f = fopen(path, "rb"))) { stub_log("DJ %s missing", path); return 1; }
    while (fgets(line, sizeof line, f)) {
        s = strncmp(line, "\xEF\xBB\xBF", 3) == 0 ? line + 3 : line;
        s[strcspn(s, "\r\n")] = 0;
        if (*s) stub_log("DJ PLU %s %s", host, s);
        rows += *s != 0;
    }
    fclose(f);
    stub_log("DJ sent %s rows=%d", host, rows);
    return 0;
}
