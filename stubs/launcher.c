/* Stands in for the simulator programs the control-panel buttons start: appends
 * "<own path> <args>" to started.log beside itself, then runs for LAUNCHER_SECONDS (default 2).
 * It is a native program so that the process is seen under its own file name. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

int main(int argc, char **argv)
{
    char self[4096], log[4200];
    ssize_t n = readlink("/proc/self/exe", self, sizeof self - 1);
    if (n < 0) return 1;
    self[n] = 0;
    strcpy(log, self);
    strcpy(strrchr(log, '/') + 1, "started.log");
    FILE *f = fopen(log, "a");
    if (!f) return 1;
    fputs(self, f);
    for (int i = 1; i < argc; i++) fprintf(f, " %s", argv[i]);
    fputc('\n', f);
    fclose(f);
    const char *seconds = getenv("LAUNCHER_SECONDS");
    usleep((useconds_t)((seconds ? atof(seconds) : 2) * 1000000));
    return 0;
}
