/*
 * Stand-in for the Outlook program's process, for Linux. Programs that wait for Outlook look
 * for a process of this name (UploadCmd at its start and through its process watcher); the
 * folders and items themselves are served in each program's own process by the stand-in
 * interop assembly beside this file. It runs until its standard input ends or says "exit".
 */
#include <stdio.h>
#include <string.h>

int main(void)
{
    char line[256];
    while (fgets(line, sizeof line, stdin) != NULL && strcmp(line, "exit\n") != 0 && strcmp(line, "exit") != 0)
    {
    }
    return 0;
}
