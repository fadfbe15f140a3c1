/*
 * Stand-in for WELTANO_CRYPTO.dll, the USB-key middleware that ValteVex's SignatureCreator calls to
 * pick a signing certificate. A device is not rebuilt: the "device" is a folder named by the
 * environment variable WELTANO_DEVICE_DIR whose DER certificate files (*.cer, *.der) it holds; the
 * "store" method reads the CurrentUser\My store as Mono keeps it (~/.config/.mono/certs/My).
 * Selection takes the first certificate by file name whose issuer holds a name the query gives (any
 * certificate when the query names no issuer) and shows no dialog. Only the functions that
 * SelectCert, SelectCertEx and SetSignCert call are here. Built as libWELTANO_CRYPTO.so, the name
 * Mono probes for "WELTANO_CRYPTO.dll".
 */
#define _GNU_SOURCE
#include <dirent.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef struct {
    unsigned char *data;
    int len;
} cert_t;

static int keypair_token;

/* The content of the DER item at *p, before end, with its tag and length; *p moves past the item.
 * NULL when the bytes there are no whole item. */
static const unsigned char *der_next(const unsigned char **p, const unsigned char *end, int *tag, int *len)
{
    const unsigned char *at = *p;
    int n, k;
    if (at == NULL || end - at < 2)
        return NULL;
    *tag = at[0];
    n = at[1];
    at += 2;
    if (n & 0x80) {
        k = n & 0x7f;
        if (k < 1 || k > 3 || end - at < k)
            return NULL;
        for (n = 0; k > 0; k--)
            n = n << 8 | *at++;
    }
    if (n > end - at)
        return NULL;
    *len = n;
    *p = at + n;
    return at;
}

/* Only a certificate is taken: one DER SEQUENCE that fills the buffer. A PKCS#12 (a software
 * certificate with its key) is one too, or in BER the same SEQUENCE with an indefinite length. */
static cert_t *new_cert(const unsigned char *data, int len)
{
    cert_t *cert;
    const unsigned char *p = data;
    int tag, n;
    if (data == NULL || len < 4)
        return NULL;
    if (!(data[0] == 0x30 && data[1] == 0x80 && data[len - 2] == 0 && data[len - 1] == 0)
        && (der_next(&p, data + len, &tag, &n) == NULL || tag != 0x30 || p != data + len))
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

/* Whether the value holds one of the names quoted in the issuer group. */
static int holds_name(const unsigned char *value, int len, const char *group)
{
    const char *open = group, *close;
    while ((open = strchr(open, '\'')) != NULL && (close = strchr(open + 1, '\'')) != NULL) {
        if (close > open + 1 && memmem(value, len, open + 1, close - open - 1) != NULL)
            return 1;
        open = close + 1;
    }
    return 0;
}

/* Whether the issuer's CN or O (OIDs 2.5.4.3 and 2.5.4.10) holds one of the group's names. */
static int issuer_matches(const cert_t *cert, const char *group)
{
    const unsigned char *p = cert->data, *end = cert->data + cert->len, *item, *name = NULL, *set, *atv, *oid, *value;
    int tag, len, oid_len, fields = 0, depth;
    /* Certificate, then TBSCertificate: [0] version (optional), serialNumber, signature, issuer. */
    for (depth = 0; depth < 2; depth++) {
        if ((item = der_next(&p, end, &tag, &len)) == NULL)
            return 0;
        p = item;
        end = item + len;
    }
    while (fields < 3 && (name = der_next(&p, end, &tag, &len)) != NULL) {
        if (tag != 0xa0)
            fields++;
    }
    if (name == NULL)
        return 0;
    /* Name: SEQUENCE OF SET OF SEQUENCE { type OID, value string }. */
    for (end = name + len; name < end;) {
        const unsigned char *set_end;
        if ((set = der_next(&name, end, &tag, &len)) == NULL)
            return 0;
        for (set_end = set + len; set < set_end;) {
            const unsigned char *atv_end;
            if ((atv = der_next(&set, set_end, &tag, &len)) == NULL)
                return 0;
            atv_end = atv + len;
            oid = der_next(&atv, atv_end, &tag, &oid_len);
            value = der_next(&atv, atv_end, &tag, &len);
            if (oid != NULL && value != NULL && oid_len == 3 && oid[0] == 0x55 && oid[1] == 0x04 && (oid[2] == 3 || oid[2] == 10)
                && holds_name(value, len, group))
                return 1;
        }
    }
    return 0;
}

/* The first certificate file of the folder, by name, whose issuer holds a name of the group (any,
 * when group is NULL); NULL when there is none. */
static cert_t *first_cert(const char *folder, const char *group)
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
                if (cert != NULL && group != NULL && !issuer_matches(cert, group)) {
                    free(cert->data);
                    free(cert);
                    cert = NULL;
                }
            }
        }
        free(names[i]);
    }
    free(names);
    return cert;
}

/* The selection type and the query are passed without a terminator: copy the text from its start
 * up to the bracket that closes the first one opened (quoted '...' text aside). */
static void read_bracketed(const unsigned char *from, char open, char close, char *text, int size)
{
    int depth = 0, quoted = 0, i;
    for (i = 0; i < size - 1; i++) {
        text[i] = (char)from[i];
        if (from[i] == '\'')
            quoted = !quoted;
        else if (!quoted && from[i] == open)
            depth++;
        else if (!quoted && from[i] == close && --depth == 0) {
            i++;
            break;
        }
    }
    text[i] = '\0';
}

/* The JSON selection type, read up to its closing brace. */
static int type_is_store(const unsigned char *type)
{
    char text[1024];
    read_bracketed(type, '{', '}', text, sizeof text);
    return strstr(text, "\"Method\":\"store\"") != NULL;
}

/* With issuer names the query opens with their group, "(IssuerCN~'A'||IssuerO~'A'||...)&&...". */
int WeltanoPKISelectCert(const unsigned char *type, const unsigned char *expr, cert_t **cert)
{
    char folder[4096], text[4096];
    const char *group = NULL;
    if (expr != NULL && expr[0] == '(') {
        read_bracketed(expr, '(', ')', text, sizeof text);
        group = text;
    }
    if (type_is_store(type)) {
        const char *config = getenv("XDG_CONFIG_HOME");
        if (config != NULL && *config)
            snprintf(folder, sizeof folder, "%s/.mono/certs/My", config);
        else
            snprintf(folder, sizeof folder, "%s/.config/.mono/certs/My", getenv("HOME") ? getenv("HOME") : ".");
        *cert = first_cert(folder, group);
    } else {
        *cert = first_cert(getenv("WELTANO_DEVICE_DIR"), group);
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

/* flag 3: Base64 with header lines; any other flag: Base64 alone. */
int WeltanoPKICertGetCertEncode(cert_t *cert, int flag, char **buf, int *len)
{
    static const char alphabet[] = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789+/";
    const char *head = flag == 3 ? "-----BEGIN CERTIFICATE-----\r\n" : "";
    const char *tail = flag == 3 ? "\r\n-----END CERTIFICATE-----\r\n" : "";
    char *out;
    int i, n = 0;
    if (cert == NULL)
        return -1;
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
    return cert != NULL && keypair == &keypair_token ? 1 : -1;
}
