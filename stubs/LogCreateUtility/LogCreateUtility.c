/*
 * Stand-in for the native log helper LogCreateUtility.dll that Tools.Struct imports (LogCreateProcess,
 * UploadLogs). Built by gcc into libLogCreateUtility.so, which Mono loads for "LogCreateUtility.dll".
 *   LogCreateProcess: appends the UTF-8 log record as one line to <folder>/<pid>.log (folder is created).
 *   UploadLogs: sends every file of the folder in one multipart/form-data POST (parts named "file") to an
 *   http:// URL, copies the reply body into the buffer and deletes the sent files when the reply is 2xx.
 * Both return 0 on success and non-zero on failure. Windows '\' in paths are taken as '/'.
 */
#include <dirent.h>
#include <errno.h>
#include <fcntl.h>
#include <netdb.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/socket.h>
#include <sys/stat.h>
#include <sys/types.h>
#include <unistd.h>

#define MAX_FILES 256

static char *unix_path(const char *path)
{
    char *p = strdup(path ? path : "");
    char *c;
    if (p == NULL)
        return NULL;
    for (c = p; *c; c++)
        if (*c == '\\')
            *c = '/';
    return p;
}

static int make_dirs(char *path)
{
    char *c;
    for (c = path + 1; *c; c++) {
        if (*c == '/') {
            *c = '\0';
            if (mkdir(path, 0777) != 0 && errno != EEXIST) {
                *c = '/';
                return -1;
            }
            *c = '/';
        }
    }
    if (mkdir(path, 0777) != 0 && errno != EEXIST)
        return -1;
    return 0;
}

int LogCreateProcess(const unsigned char *strLog, int strLogJsonLength, const char *strFilePath)
{
    char file[4096];
    int fd, ok;
    char *dir;
    if (strLog == NULL || strLogJsonLength < 0 || strFilePath == NULL)
        return -1;
    dir = unix_path(strFilePath);
    if (dir == NULL || make_dirs(dir) != 0) {
        free(dir);
        return -2;
    }
    snprintf(file, sizeof(file), "%s/%ld.log", dir, (long)getpid());
    free(dir);
    fd = open(file, O_WRONLY | O_CREAT | O_APPEND, 0666);
    if (fd < 0)
        return -3;
    {
        /* one write per record keeps records of several threads whole */
        char *line = malloc((size_t)strLogJsonLength + 1);
        if (line == NULL) {
            close(fd);
            return -4;
        }
        memcpy(line, strLog, (size_t)strLogJsonLength);
        line[strLogJsonLength] = '\n';
        ok = write(fd, line, (size_t)strLogJsonLength + 1) == strLogJsonLength + 1;
        free(line);
    }
    close(fd);
    return ok ? 0 : -5;
}

struct buf {
    char *data;
    size_t len, cap;
};

static int buf_add(struct buf *b, const void *data, size_t len)
{
    if (b->len + len > b->cap) {
        size_t cap = (b->cap + len) * 2;
        char *d = realloc(b->data, cap);
        if (d == NULL)
            return -1;
        b->data = d;
        b->cap = cap;
    }
    memcpy(b->data + b->len, data, len);
    b->len += len;
    return 0;
}

static int buf_file(struct buf *b, const char *path)
{
    char chunk[8192];
    size_t n;
    FILE *f = fopen(path, "rb");
    if (f == NULL)
        return -1;
    while ((n = fread(chunk, 1, sizeof(chunk), f)) > 0)
        if (buf_add(b, chunk, n) != 0) {
            fclose(f);
            return -1;
        }
    fclose(f);
    return 0;
}

/* splits http://host[:port]/path; returns 0 on success */
static int parse_url(const char *url, char *host, size_t hostlen, char *port, size_t portlen, const char **path)
{
    const char *h, *end, *colon;
    if (url == NULL || strncmp(url, "http://", 7) != 0)
        return -1;
    h = url + 7;
    end = strchr(h, '/');
    if (end == NULL)
        end = h + strlen(h);
    *path = *end ? end : "/";
    colon = memchr(h, ':', (size_t)(end - h));
    if (colon != NULL) {
        if ((size_t)(colon - h) >= hostlen || (size_t)(end - colon - 1) >= portlen)
            return -1;
        memcpy(host, h, (size_t)(colon - h));
        host[colon - h] = '\0';
        memcpy(port, colon + 1, (size_t)(end - colon - 1));
        port[end - colon - 1] = '\0';
    } else {
        if ((size_t)(end - h) >= hostlen)
            return -1;
        memcpy(host, h, (size_t)(end - h));
        host[end - h] = '\0';
        snprintf(port, portlen, "80");
    }
    return host[0] ? 0 : -1;
}

static int connect_to(const char *host, const char *port)
{
    struct addrinfo hints, *res, *ai;
    int fd = -1;
    memset(&hints, 0, sizeof(hints));
    hints.ai_family = AF_UNSPEC;
    hints.ai_socktype = SOCK_STREAM;
    if (getaddrinfo(host, port, &hints, &res) != 0)
        return -1;
    for (ai = res; ai != NULL; ai = ai->ai_next) {
        fd = socket(ai->ai_family, ai->ai_socktype, ai->ai_protocol);
        if (fd < 0)
            continue;
        if (connect(fd, ai->ai_addr, ai->ai_addrlen) == 0)
            break;
        close(fd);
        fd = -1;
    }
    freeaddrinfo(res);
    return fd;
}

static int send_all(int fd, const char *data, size_t len)
{
    while (len > 0) {
        ssize_t n = send(fd, data, len, 0);
        if (n <= 0)
            return -1;
        data += n;
        len -= (size_t)n;
    }
    return 0;
}

int UploadLogs(const char *strFilePath, const char *strUrl, char *strResponse, int buffSize)
{
    static const char *boundary = "----LogCreateUtilityBoundary7d3c1a";
    char host[256], port[16], head[1024], part[1024];
    char *files[MAX_FILES];
    int nfiles = 0, i, fd, status = -1, ret = -1;
    const char *path;
    struct buf body = {0}, reply = {0};
    char *dir;
    DIR *d;
    struct dirent *e;

    if (strResponse != NULL && buffSize > 0)
        strResponse[0] = '\0';
    if (parse_url(strUrl, host, sizeof(host), port, sizeof(port), &path) != 0)
        return -1;
    dir = unix_path(strFilePath);
    if (dir == NULL || (d = opendir(dir)) == NULL) {
        free(dir);
        return -2;
    }
    while ((e = readdir(d)) != NULL && nfiles < MAX_FILES) {
        char full[4096];
        struct stat st;
        snprintf(full, sizeof(full), "%s/%s", dir, e->d_name);
        if (stat(full, &st) != 0 || !S_ISREG(st.st_mode))
            continue;
        snprintf(part, sizeof(part),
                 "--%s\r\nContent-Disposition: form-data; name=\"file\"; filename=\"%s\"\r\n"
                 "Content-Type: application/octet-stream\r\n\r\n", boundary, e->d_name);
        if (buf_add(&body, part, strlen(part)) != 0 || buf_file(&body, full) != 0 || buf_add(&body, "\r\n", 2) != 0)
            break;
        files[nfiles++] = strdup(full);
    }
    closedir(d);
    free(dir);
    snprintf(part, sizeof(part), "--%s--\r\n", boundary);
    if (nfiles == 0 || buf_add(&body, part, strlen(part)) != 0)
        goto done;

    fd = connect_to(host, port);
    if (fd < 0) {
        ret = -3;
        goto done;
    }
    snprintf(head, sizeof(head),
             "POST %s HTTP/1.0\r\nHost: %s:%s\r\nContent-Type: multipart/form-data; boundary=%s\r\n"
             "Content-Length: %lu\r\nConnection: close\r\n\r\n", path, host, port, boundary, (unsigned long)body.len);
    if (send_all(fd, head, strlen(head)) == 0 && send_all(fd, body.data, body.len) == 0) {
        char chunk[4096];
        ssize_t n;
        while ((n = recv(fd, chunk, sizeof(chunk), 0)) > 0)
            if (buf_add(&reply, chunk, (size_t)n) != 0)
                break;
    }
    close(fd);
    if (buf_add(&reply, "", 1) == 0 && sscanf(reply.data, "HTTP/%*s %d", &status) == 1) {
        char *text = strstr(reply.data, "\r\n\r\n");
        text = text ? text + 4 : reply.data + reply.len - 1;
        if (strResponse != NULL && buffSize > 0) {
            strncpy(strResponse, text, (size_t)buffSize - 1);
            strResponse[buffSize - 1] = '\0';
        }
        ret = status >= 200 && status < 300 ? 0 : status;
    } else {
        ret = -4;
    }
    if (ret == 0)
        for (i = 0; i < nfiles; i++)
            unlink(files[i]);
done:
    for (i = 0; i < nfiles; i++)
        free(files[i]);
    free(body.data);
    free(reply.data);
    return ret;
}
