/*
 * Stand-in for WELTANO_CRYPTO.dll, the USB-key middleware that ValteVex's SignatureCreator calls to
 * pick a signing certificate. A device is not rebuilt: the "device" is a folder named by the
 * environment variable WELTANO_DEVICE_DIR whose DER certificate files (*.cer, *.der) it holds; the
 * "store" method reads the CurrentUser\My store as Mono keeps it (~/.config/.mono/certs/My).
 * Selection takes the first certificate by file name and shows no dialog. Only the functions that
 * SelectCert, SelectCertEx and SetSignCert call are here. Built as libWELTANO_CRYPTO.so, the name
 * Mono probes for "WELTANO_CRYPTO.dll".
 */
#include <dirent.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef struct {
    unsigned char *data;
    int len;
    int has_key;
} cert_t;

static int keypair_token;

static cert_t *new_cert(const unsigned char *data, int len)
{
    cert_t *cert;
    if (data == NULL || len <= 0)
        return NULL;
    cert = calloc(1, sizeof(cert_t));
    cert->data = malloc(len);
    memcpy(cert->data, data, len);
    cert->len = len;
    return cert;
}

static int by_name(const struct dirent **a, const struct dirent **b)
{
    return strcmp((*a)->d_name, (*b)->d_name);
}

static int is_cert_file(const char *name)
{
    size_t n = strlen(name);
    return n > 4 && (strcmp(name + n - 4, ".cer") == 0 || strcmp(name + n - 4, ".der") == 0);
}

/* The first certificate file of the folder, by name; NULL when there is none. */
static cert_t *first_cert(const char *folder)
{
    struct dirent **names;
    cert_t *cert = NULL;
    int i, count;
    if (folder == NULL || (count = scandir(folder, &names, NULL, by_name)) < 0)
        return NULL;
    for (i = 0; i < count; i++) {
        if (cert == NULL && is_cert_file(names[i]->d_name)) {
            char path[4096];
            FILE *file;
            snprintf(path, sizeof path, "%s/%s", folder, names[i]->d_name);
            if ((file = fopen(path, "rb")) != NULL) {
                unsigned char buffer[65536];
                int len = (int)fread(buffer, 1, sizeof buffer, file);
                fclose(file);
                cert = new_cert(buffer, len);
            }
        }
        free(names[i]);
    }
    free(names);
    return cert;
}

/* The JSON selection type is passed without a terminator: read it up to its closing brace. */
static int type_is_store(const unsigned char *type)
{
    char text[1024];
    int depth = 0, i;
    for (i = 0; i < (int)sizeof text - 1; i++) {
        text[i] = (char)type[i];
        if (type[i] == '{')
            depth++;
        else if (type[i] == '}' && --depth == 0) {
            i++;
            break;
        }
    }
    text[i] = '\0';
    return strstr(text, "\"Method\":\"store\"") != NULL;
}

int WeltanoPKISelectCert(const unsigned char *type, const unsigned char *expr, cert_t **cert)
{
    char folder[4096];
    (void)expr;
    if (type_is_store(type)) {
        const char *config = getenv("XDG_CONFIG_HOME");
        if (config != NULL && *config)
            snprintf(folder, sizeof folder, "%s/.mono/certs/My", config);
        else
            snprintf(folder, sizeof folder, "%s/.config/.mono/certs/My", getenv("HOME") ? getenv("HOME") : ".");
        *cert = first_cert(folder);
    } else {
        *cert = first_cert(getenv("WELTANO_DEVICE_DIR"));
    }
    return *cert != NULL ? 1 : -1;
}

cert_t *WeltanoPKICertNewCert(const unsigned char *data, int len)
{
    return new_cert(data, len);
}

int WeltanoPKICertFreeCert(cert_t *cert)
{
    if (cert == NULL)
        return -1;
    free(cert->data);
    free(cert);
    return 1;
}

void WeltanoPKICryptoFreeMemory(void *memory)
{
    free(memory);
}

/* flag 3: Base64 with header lines; flag 4: Base64 alone; any other flag: the DER bytes. */
int WeltanoPKICertGetCertEncode(cert_t *cert, int flag, char **buf, int *len)
{
    static const char alphabet[] = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789+/";
    const char *head = flag == 3 ? "-----BEGIN CERTIFICATE-----\r\n" : "";
    const char *tail = flag == 3 ? "\r\n-----END CERTIFICATE-----\r\n" : "";
    char *out;
    int i, n = 0;
    if (cert == NULL)
        return -1;
    if (flag != 3 && flag != 4) {
        *buf = malloc(cert->len);
        memcpy(*buf, cert->data, cert->len);
        *len = cert->len;
        return 1;
    }
    out = malloc(strlen(head) + strlen(tail) + (cert->len + 2) / 3 * 4 + 1);
    n += sprintf(out, "%s", head);
    for (i = 0; i < cert->len; i += 3) {
        unsigned v = cert->data[i] << 16;
        if (i + 1 < cert->len) v |= cert->data[i + 1] << 8;
        if (i + 2 < cert->len) v |= cert->data[i + 2];
        out[n++] = alphabet[(v >> 18) & 63];
        out[n++] = alphabet[(v >> 12) & 63];
        out[n++] = i + 1 < cert->len ? alphabet[(v >> 6) & 63] : '=';
        out[n++] = i + 2 < cert->len ? alphabet[v & 63] : '=';
    }
    n += sprintf(out + n, "%s", tail);
    *buf = out;
    *len = n;
    return 1;
}

/* The key pair of a certificate handle made here: the key stays on the "device". */
void *WeltanoPKICertGetCertKeyPair(cert_t *cert, int flag, int purpose, const unsigned char *pwd)
{
    (void)flag; (void)purpose; (void)pwd;
    return cert != NULL ? &keypair_token : NULL;
}

int WeltanoPKICertSetCertKeyPair(cert_t *cert, void *keypair)
{
    if (cert == NULL || keypair != &keypair_token)
        return -1;
    cert->has_key = 1;
    return 1;
}
