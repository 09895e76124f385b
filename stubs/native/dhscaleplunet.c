/* Stand-in for DhScalePluNet.dll (Dahua label scales), built as libDhScalePluNet.so beside
 * NorlaDor.exe. Only dhSendPluDefault, which SysGoodsScale calls after writing dhip.ini
 * ("IP<tab>3") and temp/Pro_Plu.txt in the program folder (app_dir.h; the first folder
 * named temp in any case, as on Windows and as MONO_IOMAP finds it). No scale is
 * contacted: the target address, the file and each PLU line are written to the scale log
 * (stub_log.h). Returns the codes the caller handles: 0 sent, -1 connection refused
 * (address listed in SCALE_STUB_REFUSE), -5 empty PLU file, -7 no target address,
 * -14 PLU file missing. */
#include "stub_log.h"
#include "app_dir.h"
#include <dirent.h>
#include <strings.h>

int dhSendPluDefault(void)
{
    char dir[PATH_MAX], path[PATH_MAX + 32], ip[256] = "", line[4096], *s;
    int count = 0;
    FILE *f;
    DIR *d;
    struct dirent *e;
    app_dir(dir, sizeof dir);
    snprintf(path, sizeof path, "%s/dhip.ini", dir);
    if ((f = fopen(path, "rb"))) {
        if (fgets(ip, sizeof ip, f)) ip[strcspn(ip, "\t\r\n")] = 0;
        fclose(f);
    }
    if (!*ip) { stub_log("DH dhSendPluDefault no address in %s", path); return -7; }
    if (stub_refused(ip)) { stub_log("DH dhSendPluDefault %s refused", ip); return -1; }
    snprintf(path, sizeof path, "%s/temp/Pro_Plu.txt", dir);
    if ((d = opendir(dir))) {
        while ((e = readdir(d)) && strcasecmp(e->d_name, "temp") != 0)
            ;
        if (e) snprintf(path, sizeof path, "%s/%s/Pro_Plu.txt", dir, e->d_name);
        closedir(d);
    }
    if (!(f = fopen(path, "rb"))) { stub_log("DH dhSendPluDefault %s missing", path); return -14; }
    stub_log("DH dhSendPluDefault %s file=%s", ip, path);
    while (fgets(line, sizeof line, f)) {
        s = strncmp(line, "\xEF\xBB\xBF", 3) == 0 ? line + 3 : line;
        s[strcspn(s, "\r\n")] = 0;
        if (!*s) continue;
        stub_log("DH PLU %s %s", ip, s);
        count++;
    }
    fclose(f);
    stub_log("DH sent %s count=%d", ip, count);
    return count ? 0 : -5;
}
