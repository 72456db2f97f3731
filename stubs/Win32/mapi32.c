/*
 * Stand-in for Windows' MAPI32.DLL (Simple MAPI), for Mono on Linux: the host's mail client,
 * with only MAPISendMail. It sends nothing: each message it is handed goes into a folder of its
 * own under the outbox folder that the environment variable MAPI_OUTBOX names (default:
 * $HOME/MapiOutbox). There message.txt holds the recipients, the subject, the attachments' names
 * and the body, and each attachment is copied beside it under its name. Paths may be written
 * with backslashes, as Windows takes them.
 */
#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <time.h>
#include <unistd.h>

typedef uint32_t ULONG;

typedef struct {
    ULONG ulReserved;
    ULONG ulRecipClass;
    char *lpszName;
    char *lpszAddress;
    ULONG ulEIDSize;
    void *lpEntryID;
} MapiRecipDesc;

typedef struct {
    ULONG ulReserved;
    ULONG flFlags;
    ULONG nPosition;
    char *lpszPathName;
    char *lpszFileName;
    void *lpFileType;
} MapiFileDesc;

typedef struct {
    ULONG ulReserved;
    char *lpszSubject;
    char *lpszNoteText;
    char *lpszMessageType;
    char *lpszDateReceived;
    char *lpszConversationID;
    ULONG flFlags;
    MapiRecipDesc *lpOriginator;
    ULONG nRecipCount;
    MapiRecipDesc *lpRecips;
    ULONG nFileCount;
    MapiFileDesc *lpFiles;
} MapiMessage;

#define SUCCESS_SUCCESS 0
#define MAPI_E_FAILURE 2
#define MAPI_E_ATTACHMENT_NOT_FOUND 11
#define MAPI_E_ATTACHMENT_WRITE_FAILURE 13
#define MAPI_E_INVALID_MESSAGE 17

/* The path with Windows' backslashes turned into slashes; the caller frees it. */
static char *UnixPath(const char *path)
{
    char *converted = strdup(path);
    for (char *c = converted; *c; c++)
        if (*c == '\\')
            *c = '/';
    return converted;
}

/* An attachment's name: the one the caller gives, else the last part of its path. */
static const char *AttachmentName(const MapiFileDesc *file, const char *unixPath)
{
    if (file->lpszFileName && *file->lpszFileName)
        return file->lpszFileName;
    const char *slash = strrchr(unixPath, '/');
    return slash ? slash + 1 : unixPath;
}

static int CopyFile(const char *from, const char *to)
{
    FILE *in = fopen(from, "rb");
    if (!in)
        return 0;
    FILE *out = fopen(to, "wb");
    if (!out) {
        fclose(in);
        return 0;
    }
    char buffer[65536];
    size_t n;
    int ok = 1;
    while ((n = fread(buffer, 1, sizeof buffer, in)) > 0)
        if (fwrite(buffer, 1, n, out) != n)
            ok = 0;
    fclose(in);
    if (fclose(out) != 0)
        ok = 0;
    return ok;
}

ULONG MAPISendMail(uintptr_t lhSession, uintptr_t ulUIParam, MapiMessage *lpMessage, ULONG flFlags, ULONG ulReserved)
{
    static const char *classes[] = { "From", "To", "Cc", "Bcc" };
    static unsigned int count;
    (void)lhSession; (void)ulUIParam; (void)flFlags; (void)ulReserved;

    if (!lpMessage)
        return MAPI_E_INVALID_MESSAGE;

    /* Every attachment must be there before the message is taken. */
    for (ULONG i = 0; i < lpMessage->nFileCount; i++) {
        char *path = UnixPath(lpMessage->lpFiles[i].lpszPathName ? lpMessage->lpFiles[i].lpszPathName : "");
        int found = access(path, R_OK) == 0;
        free(path);
        if (!found)
            return MAPI_E_ATTACHMENT_NOT_FOUND;
    }

    char outbox[4096];
    const char *setting = getenv("MAPI_OUTBOX");
    if (setting && *setting) {
        char *converted = UnixPath(setting);
        snprintf(outbox, sizeof outbox, "%s", converted);
        free(converted);
    } else {
        snprintf(outbox, sizeof outbox, "%s/MapiOutbox", getenv("HOME") ? getenv("HOME") : ".");
    }
    if (mkdir(outbox, 0777) != 0 && errno != EEXIST)
        return MAPI_E_FAILURE;

    char folder[4200];
    char stamp[32];
    time_t now = time(NULL);
    strftime(stamp, sizeof stamp, "%Y%m%d-%H%M%S", localtime(&now));
    snprintf(folder, sizeof folder, "%s/%s-%d-%u", outbox, stamp, (int)getpid(), ++count);
    if (mkdir(folder, 0777) != 0)
        return MAPI_E_FAILURE;

    char file[4500];
    snprintf(file, sizeof file, "%s/message.txt", folder);
    FILE *text = fopen(file, "w");
    if (!text)
        return MAPI_E_FAILURE;
    for (ULONG i = 0; i < lpMessage->nRecipCount; i++) {
        const MapiRecipDesc *recip = &lpMessage->lpRecips[i];
        fprintf(text, "%s: %s", classes[recip->ulRecipClass < 4 ? recip->ulRecipClass : 1], recip->lpszName ? recip->lpszName : "");
        if (recip->lpszAddress && *recip->lpszAddress)
            fprintf(text, " <%s>", recip->lpszAddress);
        fprintf(text, "\n");
    }
    fprintf(text, "Subject: %s\n", lpMessage->lpszSubject ? lpMessage->lpszSubject : "");
    int ok = 1;
    for (ULONG i = 0; i < lpMessage->nFileCount; i++) {
        char *path = UnixPath(lpMessage->lpFiles[i].lpszPathName);
        const char *name = AttachmentName(&lpMessage->lpFiles[i], path);
        fprintf(text, "Attachment: %s\n", name);
        snprintf(file, sizeof file, "%s/%s", folder, name);
        if (!CopyFile(path, file))
            ok = 0;
        free(path);
    }
    fprintf(text, "\n%s\n", lpMessage->lpszNoteText ? lpMessage->lpszNoteText : "");
    if (fclose(text) != 0)
        return MAPI_E_FAILURE;
    return ok ? SUCCESS_SUCCESS : MAPI_E_ATTACHMENT_WRITE_FAILURE;
}
