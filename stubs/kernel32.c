/* Stand-in for the Windows API's INI reader, for running off Windows: the one kernel32 function
   that Program calls, GetPrivateProfileStringW, built as libkernel32.so beside the exe, where
   Mono binds DllImport("kernel32") to it. Strings are UTF-16, as Mono passes them; the file is
   read as UTF-8, with or without a BOM, and names are compared without regard to case. */
#include <iconv.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

typedef uint16_t WCHAR;

static size_t wlen(const WCHAR *s)
{
    size_t n = 0;
    while (s[n]) n++;
    return n;
}

/* Converts len bytes of in into out, at most outlen bytes; returns the bytes written. */
static size_t convert(const char *to, const char *from, const char *in, size_t len, char *out, size_t outlen)
{
    iconv_t cd = iconv_open(to, from);
    char *src = (char *)in, *dst = out;
    size_t left = outlen;
    iconv(cd, &src, &len, &dst, &left);
    iconv_close(cd);
    return outlen - left;
}

/* A NUL-terminated UTF-8 copy of a UTF-16 string; the caller frees it. */
static char *utf8(const WCHAR *s)
{
    size_t len = wlen(s) * 2, max = len / 2 * 3 + 1;
    char *out = malloc(max);
    out[convert("UTF-8", "UTF-16LE", (const char *)s, len, out, max - 1)] = 0;
    return out;
}

/* Cuts blanks from both ends of s, in place. */
static char *trim(char *s)
{
    char *end = s + strlen(s);
    while (*s == ' ' || *s == '\t' || *s == '\r') s++;
    while (end > s && (end[-1] == ' ' || end[-1] == '\t' || end[-1] == '\r')) end--;
    *end = 0;
    return s;
}

/* The value of key in section of the file, or NULL; it points into text. */
static char *find(char *text, const char *section, const char *key)
{
    int inSection = 0;
    for (char *line = strtok(text, "\n"); line; line = strtok(NULL, "\n")) {
        char *s = trim(line), *eq;
        size_t len = strlen(s);
        if (s[0] == '[' && s[len - 1] == ']') {
            s[len - 1] = 0;
            inSection = strcasecmp(trim(s + 1), section) == 0;
        } else if (inSection && (eq = strchr(s, '=')) != NULL) {
            *eq = 0;
            if (strcasecmp(trim(s), key) == 0) return trim(eq + 1);
        }
    }
    return NULL;
}

int GetPrivateProfileStringW(const WCHAR *section, const WCHAR *key, const WCHAR *def,
                             WCHAR *retVal, int size, const WCHAR *filePath)
{
    char *path = utf8(filePath), *sectionName = utf8(section), *keyName = utf8(key);
    char *text = NULL, *value = NULL;
    for (char *p = path; *p; p++)
        if (*p == '\\') *p = '/';
    FILE *f = fopen(path, "rb");
    if (f) {
        fseek(f, 0, SEEK_END);
        long len = ftell(f);
        rewind(f);
        text = calloc(len + 1, 1);
        fread(text, 1, len, f);
        fclose(f);
        value = find(strncmp(text, "\xEF\xBB\xBF", 3) == 0 ? text + 3 : text, sectionName, keyName);
    }

    size_t count;
    WCHAR *result = (WCHAR *)def;
    if (value) {
        size_t len = strlen(value);
        result = malloc(len * 2 + 2);
        count = convert("UTF-16LE", "UTF-8", value, len, (char *)result, len * 2) / 2;
    } else {
        count = wlen(def);
    }
    if (count > (size_t)size - 1) count = size - 1;
    memcpy(retVal, result, count * 2);
    retVal[count] = 0;

    if (value) free(result);
    free(text);
    free(path);
    free(sectionName);
    free(keyName);
    return (int)count;
}
