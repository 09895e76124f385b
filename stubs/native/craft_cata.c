/* Stand-in for craft_cata.dll (the AI goods-recognition engine), built as libcraft_cata.so
 * beside NorlaDor.exe. start_service finds the local recognition HTTP service on
 * 127.0.0.1:AI_SERVICE_PORT (default 17339) or starts it: "mono AiService.exe PORT", the
 * stand-in service from stubs/ai, found in stubs/ beside this library or at AI_SERVICE_EXE.
 * It returns 0 once the port answers, -1 when the service exits or does not answer within
 * 10 seconds (AI_SERVICE_EXE=/nonexistent runs the console with the service down). */
#define _GNU_SOURCE
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>
#include <dlfcn.h>
#include <libgen.h>
#include <limits.h>
#include <spawn.h>
#include <fcntl.h>
#include <sys/wait.h>
#include <arpa/inet.h>
#include <sys/socket.h>

extern char **environ;

static int port_open(int port)
{
    struct sockaddr_in a;
    int s = socket(AF_INET, SOCK_STREAM, 0), ok;
    memset(&a, 0, sizeof a);
    a.sin_family = AF_INET;
    a.sin_port = htons(port);
    a.sin_addr.s_addr = htonl(INADDR_LOOPBACK);
    ok = connect(s, (struct sockaddr *)&a, sizeof a) == 0;
    close(s);
    return ok;
}

int start_service(const char *assets_root, const char *version)
{
    const char *env = getenv("AI_SERVICE_PORT"), *exe = getenv("AI_SERVICE_EXE");
    char lib[PATH_MAX], path[PATH_MAX + 32], portstr[16], *argv[4];
    int port = env && *env ? atoi(env) : 17339, i;
    posix_spawnattr_t attr;
    posix_spawn_file_actions_t fa;
    Dl_info info;
    pid_t pid;
    if (port_open(port)) return 0;
    if (!exe || !*exe) {
        if (!dladdr((void *)start_service, &info) || !realpath(info.dli_fname, lib)) return -1;
        snprintf(path, sizeof path, "%s/stubs/AiService.exe", dirname(lib));
        exe = path;
    }
    snprintf(portstr, sizeof portstr, "%d", port);
    argv[0] = "mono"; argv[1] = (char *)exe; argv[2] = portstr; argv[3] = NULL;
    posix_spawnattr_init(&attr);
    posix_spawnattr_setflags(&attr, POSIX_SPAWN_SETSID);   /* the service outlives the caller */
    posix_spawn_file_actions_init(&fa);           /* and holds none of its pipes */
    for (i = 0; i < 3; i++) posix_spawn_file_actions_addopen(&fa, i, "/dev/null", i ? O_WRONLY : O_RDONLY, 0);
    if (posix_spawnp(&pid, "mono", &fa, &attr, argv, environ) != 0) return -1;
    for (i = 0; i < 100; i++) {
        if (port_open(port)) return 0;
        if (waitpid(pid, NULL, WNOHANG) == pid) return -1;   /* the service could not start */
        usleep(100000);
    }
    return -1;
}
