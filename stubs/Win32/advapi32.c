/*
 * Stand-in for Windows' advapi32.dll, for Mono on Linux: only the functions that the suite
 * calls through DllImport. The credential manager keeps each credential in a file of its own
 * under the folder that the environment variable WIN32_CREDENTIALS names (default:
 * $HOME/.Win32Credentials), named after its type and target (characters other than letters,
 * digits, '.', '-' and '_' written as %XX of their UTF-8 bytes). The file holds the user name
 * (UTF-8) on its first line and the credential's blob, as it was given, after it. A read of a
 * credential there is none of fails with ERROR_NOT_FOUND, as Windows does.
 */
#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

typedef struct {
    uint32_t dwLowDateTime;
    uint32_t dwHighDateTime;
} FILETIME;

typedef struct {
    uint32_t Flags;
    uint32_t Type;
    uint16_t *TargetName;
    uint16_t *Comment;
    FILETIME LastWritten;
    uint32_t CredentialBlobSize;
    uint8_t *CredentialBlob;
    uint32_t Persist;
    uint32_t AttributeCount;
    void *Attributes;
    uint16_t *TargetAlias;
    uint16_t *UserName;
} CREDENTIALW;

#define ERROR_NOT_FOUND 1168
#define ERROR_INVALID_PARAMETER 87
#define ERROR_NO_SUCH_LOGON_SESSION 1312

/* A UTF-16 string (may be NULL) as UTF-8; the caller frees it. */
static char *Utf8(const uint16_t *text)
{
    size_t length = 0;
    while (text && text[length])
        length++;
    char *utf8 = malloc(length * 3 + 1), *out = utf8;
    for (size_t i = 0; i < length; i++) {
        uint32_t c = text[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < length && text[i + 1] >= 0xDC00 && text[i + 1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (text[++i] - 0xDC00);
        if (c < 0x80) {
            *out++ = (char)c;
        } else if (c < 0x800) {
            *out++ = (char)(0xC0 | (c >> 6));
            *out++ = (char)(0x80 | (c & 0x3F));
        } else if (c < 0x10000) {
            *out++ = (char)(0xE0 | (c >> 12));
            *out++ = (char)(0x80 | ((c >> 6) & 0x3F));
            *out++ = (char)(0x80 | (c & 0x3F));
        } else {
            *out++ = (char)(0xF0 | (c >> 18));
            *out++ = (char)(0x80 | ((c >> 12) & 0x3F));
            *out++ = (char)(0x80 | ((c >> 6) & 0x3F));
            *out++ = (char)(0x80 | (c & 0x3F));
        }
    }
    *out = 0;
    return utf8;
}

/* UTF-8 text as UTF-16 written to out (room for strlen(text) + 1 units); returns the units written, with the 0. */
static size_t Utf16(const char *text, uint16_t *out)
{
    const unsigned char *in = (const unsigned char *)text;
    size_t n = 0;
    while (*in) {
        uint32_t c = *in++;
        int more = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
        c &= more == 3 ? 0x07 : more == 2 ? 0x0F : more == 1 ? 0x1F : 0x7F;
        while (more-- > 0 && (*in & 0xC0) == 0x80)
            c = (c << 6) | (*in++ & 0x3F);
        if (c >= 0x10000) {
            c -= 0x10000;
            out[n++] = (uint16_t)(0xD800 + (c >> 10));
            out[n++] = (uint16_t)(0xDC00 + (c & 0x3FF));
        } else {
            out[n++] = (uint16_t)c;
        }
    }
    out[n++] = 0;
    return n;
}

/* The folder of the credentials, made if it is missing; the caller frees it. */
static char *Folder(void)
{
    const char *named = getenv("WIN32_CREDENTIALS");
    char *folder;
    if (named && *named) {
        folder = strdup(named);
    } else {
        const char *home = getenv("HOME");
        folder = malloc(strlen(home ? home : "") + 32);
        sprintf(folder, "%s/.Win32Credentials", home ? home : "");
    }
    mkdir(folder, 0700);
    return folder;
}

/* The file of a credential; the caller frees it. */
static char *FileOf(const uint16_t *target, uint32_t type)
{
    char *name = Utf8(target), *folder = Folder();
    char *path = malloc(strlen(folder) + strlen(name) * 3 + 32), *out;
    out = path + sprintf(path, "%s/%u-", folder, type);
    for (const unsigned char *c = (const unsigned char *)name; *c; c++) {
        if ((*c >= 'a' && *c <= 'z') || (*c >= 'A' && *c <= 'Z') || (*c >= '0' && *c <= '9') || *c == '.' || *c == '-' || *c == '_')
            *out++ = (char)*c;
        else
            out += sprintf(out, "%%%02X", *c);
    }
    *out = 0;
    free(name);
    free(folder);
    return path;
}

int CredWriteW(const CREDENTIALW *credential, uint32_t flags)
{
    if (credential == NULL || credential->TargetName == NULL || (credential->CredentialBlobSize > 0 && credential->CredentialBlob == NULL)) {
        errno = ERROR_INVALID_PARAMETER;
        return 0;
    }
    char *path = FileOf(credential->TargetName, credential->Type);
    char *user = Utf8(credential->UserName);
    FILE *file = fopen(path, "wb");
    int written = file != NULL
        && fprintf(file, "%s\n", user) >= 0
        && fwrite(credential->CredentialBlob, 1, credential->CredentialBlobSize, file) == credential->CredentialBlobSize;
    if (file != NULL && fclose(file) != 0)
        written = 0;
    if (file != NULL)
        chmod(path, 0600);
    free(user);
    free(path);
    if (!written) {
        errno = ERROR_NO_SUCH_LOGON_SESSION;
        return 0;
    }
    return 1;
}

/* The credential is one block: the structure, then its blob, target name and user name. */
int CredReadW(const uint16_t *target, uint32_t type, uint32_t flags, CREDENTIALW **credential)
{
    if (target == NULL || credential == NULL) {
        errno = ERROR_INVALID_PARAMETER;
        return 0;
    }
    char *path = FileOf(target, type);
    FILE *file = fopen(path, "rb");
    free(path);
    if (file == NULL) {
        errno = ERROR_NOT_FOUND;
        return 0;
    }
    char *content = NULL;
    size_t size = 0, read;
    char buffer[4096];
    while ((read = fread(buffer, 1, sizeof buffer, file)) > 0) {
        content = realloc(content, size + read + 1);
        memcpy(content + size, buffer, read);
        size += read;
    }
    fclose(file);
    char *newline = content ? memchr(content, '\n', size) : NULL;
    if (newline == NULL) {
        free(content);
        errno = ERROR_NOT_FOUND;
        return 0;
    }
    *newline = 0;
    size_t userLength = strlen(content), blobSize = size - (size_t)(newline + 1 - content);
    size_t targetLength = 0;
    while (target[targetLength])
        targetLength++;

    size_t blobAt = (sizeof(CREDENTIALW) + 7) & ~(size_t)7;
    size_t targetAt = (blobAt + blobSize + 1) & ~(size_t)1;
    size_t userAt = targetAt + (targetLength + 1) * sizeof(uint16_t);
    uint8_t *block = calloc(1, userAt + (userLength + 1) * sizeof(uint16_t));
    CREDENTIALW *found = (CREDENTIALW *)block;
    found->Type = type;
    found->CredentialBlobSize = (uint32_t)blobSize;
    found->CredentialBlob = block + blobAt;
    memcpy(found->CredentialBlob, newline + 1, blobSize);
    found->TargetName = (uint16_t *)(block + targetAt);
    memcpy(found->TargetName, target, (targetLength + 1) * sizeof(uint16_t));
    found->UserName = (uint16_t *)(block + userAt);
    Utf16(content, found->UserName);
    free(content);
    *credential = found;
    return 1;
}

int CredFree(void *buffer)
{
    free(buffer);
    return 1;
}
