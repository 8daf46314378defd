/*
 * kernel32.c - stand-in for the private-profile (ini file) functions of Windows
 * KERNEL32.DLL: GetPrivateProfileString, GetPrivateProfileInt and
 * WritePrivateProfileString, as P/Invoked with CharSet.Unicode by
 * src/RvCommon/RvIniFile.cs (RvIniFile.NativeMethods) and, through it, by App.cs
 * and UpdateMessageBox.cs. Built as a Linux shared library (see native.targets).
 *
 * Strings arrive as UTF-16 (Mono marshals CharSet.Unicode as 2-byte UTF-16 on
 * Linux). Each plain name is also exported with the "W" suffix.
 *
 * Windows behaviour kept, as far as the callers need it:
 *  - section and key names match case-insensitively (ASCII, Latin-1 and
 *    full-width Latin letters) and are trimmed of white space; the first match wins;
 *  - values are trimmed of white space and one pair of surrounding quotes ("" or '');
 *  - a missing file, section or key gives the default (NULL = "", trailing blanks
 *    removed); the result is cut to size-1 characters and NUL-terminated, and the
 *    return value is the number of characters copied;
 *  - GetPrivateProfileInt parses a leading decimal integer (optional sign); an empty,
 *    missing or non-numeric value gives the default;
 *  - WritePrivateProfileString creates the file, section or key, or replaces the value
 *    in place; a NULL key deletes the whole section, a NULL value deletes the key. The
 *    rest of the file (comments, order, line endings) is kept. New files use CRLF.
 * Not supported (no caller uses them): the NULL-section / NULL-key enumeration forms
 * of GetPrivateProfileString (they return an empty list), and the Windows directory
 * lookup of bare file names (a relative name is relative to the current directory).
 *
 * Files are read as UTF-8 (a UTF-8 BOM is accepted, and so is a UTF-16LE file with a
 * BOM) and written as UTF-8 (keeping a UTF-8 BOM if the file had one). Backslashes in
 * file names are turned into slashes before opening, because the add-in joins paths
 * with backslashes and MONO_IOMAP does not reach native code.
 */

#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define EXPORT __attribute__((visibility("default")))
#define ALIAS(name) __attribute__((alias(name), visibility("default")))

typedef uint16_t wch;                 /* one UTF-16 code unit */

/* ---------- UTF-16 helpers ---------- */

static size_t wlen(const wch *s)
{
    size_t n = 0;
    if (s) while (s[n]) n++;
    return n;
}

static int is_space(wch c)
{
    return c == ' ' || c == '\t' || c == '\r' || c == '\n' || c == '\v' || c == '\f';
}

/* Folds the letters Windows' case-insensitive compare would most likely meet here. */
static wch fold(wch c)
{
    if (c >= 'A' && c <= 'Z') return c + 32;
    if (c >= 0xC0 && c <= 0xDE && c != 0xD7) return c + 32;   /* Latin-1 */
    if (c >= 0xFF21 && c <= 0xFF3A) return c + 32;            /* full-width A-Z */
    return c;
}

static int equal_ci(const wch *a, size_t an, const wch *b, size_t bn)
{
    if (an != bn) return 0;
    for (size_t i = 0; i < an; i++)
        if (fold(a[i]) != fold(b[i])) return 0;
    return 1;
}

/* Narrows [*s, *e) of t so that it has no leading or trailing white space. */
static void trim(const wch *t, size_t *s, size_t *e)
{
    while (*s < *e && is_space(t[*s])) (*s)++;
    while (*e > *s && is_space(t[*e - 1])) (*e)--;
}

/* ---------- UTF-8 <-> UTF-16 ---------- */

/* Decodes UTF-8 into a new UTF-16 buffer; bad bytes become U+FFFD. */
static wch *from_utf8(const unsigned char *p, size_t n, size_t *out_len)
{
    wch *w = malloc((n + 1) * sizeof(wch));   /* never more units than bytes */
    size_t k = 0, i = 0;
    if (!w) return NULL;
    while (i < n) {
        unsigned c = p[i], need, cp;
        if (c < 0x80)      { cp = c; need = 0; }
        else if (c < 0xC2) { cp = 0xFFFD; need = 0; }
        else if (c < 0xE0) { cp = c & 0x1F; need = 1; }
        else if (c < 0xF0) { cp = c & 0x0F; need = 2; }
        else if (c < 0xF5) { cp = c & 0x07; need = 3; }
        else               { cp = 0xFFFD; need = 0; }
        i++;
        for (unsigned j = 0; j < need; j++, i++) {
            if (i >= n || (p[i] & 0xC0) != 0x80) { cp = 0xFFFD; break; }
            cp = (cp << 6) | (p[i] & 0x3F);
        }
        if (cp >= 0x110000 || (cp >= 0xD800 && cp < 0xE000) ||
            (need == 2 && cp < 0x800) || (need == 3 && cp < 0x10000))
            cp = 0xFFFD;
        if (cp >= 0x10000) {
            cp -= 0x10000;
            w[k++] = (wch)(0xD800 | (cp >> 10));
            w[k++] = (wch)(0xDC00 | (cp & 0x3FF));
        } else {
            w[k++] = (wch)cp;
        }
    }
    w[k] = 0;
    *out_len = k;
    return w;
}

/* Encodes n UTF-16 units as NUL-terminated UTF-8; lone surrogates become U+FFFD. */
static char *to_utf8(const wch *w, size_t n, size_t *out_len)
{
    unsigned char *p = malloc(n * 3 + 1);     /* at most 3 bytes per unit */
    size_t k = 0;
    if (!p) return NULL;
    for (size_t i = 0; i < n; i++) {
        unsigned cp = w[i];
        if (cp >= 0xD800 && cp < 0xDC00 && i + 1 < n && w[i + 1] >= 0xDC00 && w[i + 1] < 0xE000) {
            cp = 0x10000 + ((cp - 0xD800) << 10) + (w[i + 1] - 0xDC00);
            i++;
        } else if (cp >= 0xD800 && cp < 0xE000) {
            cp = 0xFFFD;
        }
        if (cp < 0x80) {
            p[k++] = (unsigned char)cp;
        } else if (cp < 0x800) {
            p[k++] = (unsigned char)(0xC0 | (cp >> 6));
            p[k++] = (unsigned char)(0x80 | (cp & 0x3F));
        } else if (cp < 0x10000) {
            p[k++] = (unsigned char)(0xE0 | (cp >> 12));
            p[k++] = (unsigned char)(0x80 | ((cp >> 6) & 0x3F));
            p[k++] = (unsigned char)(0x80 | (cp & 0x3F));
        } else {
            p[k++] = (unsigned char)(0xF0 | (cp >> 18));
            p[k++] = (unsigned char)(0x80 | ((cp >> 12) & 0x3F));
            p[k++] = (unsigned char)(0x80 | ((cp >> 6) & 0x3F));
            p[k++] = (unsigned char)(0x80 | (cp & 0x3F));
        }
    }
    p[k] = 0;
    if (out_len) *out_len = k;
    return (char *)p;
}

/* The file name as a UTF-8 path with '\' turned into '/'. */
static char *native_path(const wch *file)
{
    char *path = to_utf8(file, wlen(file), NULL);
    if (path)
        for (char *c = path; *c; c++)
            if (*c == '\\') *c = '/';
    return path;
}

/* ---------- the file in memory ---------- */

typedef struct {
    char *path;
    wch *t;           /* whole text as UTF-16, NUL-terminated */
    size_t n;         /* its length in units */
    int utf8_bom;     /* write the BOM back */
    const char *eol;  /* line ending used when adding lines */
} Ini;

/* Reads the file; a missing or unreadable file reads as empty. Returns 0 on out-of-memory. */
static int ini_load(Ini *ini, const wch *file)
{
    unsigned char *raw = NULL;
    size_t len = 0;
    FILE *f;

    memset(ini, 0, sizeof *ini);
    ini->eol = "\r\n";
    ini->path = native_path(file);
    if (!ini->path) return 0;

    if ((f = fopen(ini->path, "rb")) != NULL) {
        size_t cap = 0, got;
        for (;;) {
            if (len == cap) {
                unsigned char *bigger = realloc(raw, cap = cap ? cap * 2 : 4096);
                if (!bigger) { free(raw); fclose(f); return 0; }
                raw = bigger;
            }
            if ((got = fread(raw + len, 1, cap - len, f)) == 0) break;
            len += got;
        }
        fclose(f);
    }

    if (len >= 2 && raw[0] == 0xFF && raw[1] == 0xFE) {          /* UTF-16LE with BOM */
        ini->n = (len - 2) / 2;
        ini->t = malloc((ini->n + 1) * sizeof(wch));
        if (ini->t) {
            for (size_t i = 0; i < ini->n; i++)
                ini->t[i] = (wch)(raw[2 + 2 * i] | (raw[3 + 2 * i] << 8));
            ini->t[ini->n] = 0;
        }
    } else {
        size_t skip = (len >= 3 && raw[0] == 0xEF && raw[1] == 0xBB && raw[2] == 0xBF) ? 3 : 0;
        ini->utf8_bom = skip != 0;
        ini->t = from_utf8(raw ? raw + skip : (const unsigned char *)"", len - skip, &ini->n);
    }
    free(raw);
    if (!ini->t) return 0;

    /* Keep the file's own line ending: CRLF unless its first line ends in a bare LF. */
    for (size_t i = 0; i < ini->n; i++)
        if (ini->t[i] == '\n') { ini->eol = (i > 0 && ini->t[i - 1] == '\r') ? "\r\n" : "\n"; break; }
    return 1;
}

static void ini_free(Ini *ini)
{
    free(ini->path);
    free(ini->t);
}

static int ini_save(const Ini *ini)
{
    size_t len;
    char *bytes = to_utf8(ini->t, ini->n, &len);
    FILE *f;
    int ok;
    if (!bytes) return 0;
    if ((f = fopen(ini->path, "wb")) == NULL) { free(bytes); return 0; }
    ok = (!ini->utf8_bom || fwrite("\xEF\xBB\xBF", 1, 3, f) == 3) &&
         fwrite(bytes, 1, len, f) == len;
    ok = (fclose(f) == 0) && ok;
    free(bytes);
    return ok;
}

/* Replaces units [from, to) of the text with the m units of s (s may be NULL if m is 0). */
static int ini_splice(Ini *ini, size_t from, size_t to, const wch *s, size_t m)
{
    size_t n = ini->n - (to - from) + m;
    wch *t = malloc((n + 1) * sizeof(wch));
    if (!t) return 0;
    memcpy(t, ini->t, from * sizeof(wch));
    if (m) memcpy(t + from, s, m * sizeof(wch));
    memcpy(t + from + m, ini->t + to, (ini->n - to + 1) * sizeof(wch));   /* with the NUL */
    free(ini->t);
    ini->t = t;
    ini->n = n;
    return 1;
}

/* ---------- lines ---------- */

typedef struct {
    size_t start, end, next;   /* line start, end before the line break, start of next line */
    int kind;                  /* 0 other, 1 [section], 2 key=value */
    size_t name_s, name_e;     /* section name or key, trimmed */
    size_t val_s, val_e;       /* value, trimmed (kind 2) */
} Line;

/* Reads the line starting at pos. */
static void line_at(const Ini *ini, size_t pos, Line *l)
{
    const wch *t = ini->t;
    size_t s, e, i;

    memset(l, 0, sizeof *l);
    l->start = pos;
    for (i = pos; i < ini->n && t[i] != '\n' && t[i] != '\r'; i++) {}
    l->end = i;
    if (i < ini->n && t[i] == '\r') i++;
    if (i < ini->n && t[i] == '\n') i++;
    l->next = i;

    s = l->start; e = l->end;
    trim(t, &s, &e);
    if (s < e && t[s] == '[') {
        l->kind = 1;
        l->name_s = s + 1;
        for (l->name_e = l->name_s; l->name_e < e && t[l->name_e] != ']'; l->name_e++) {}
        trim(t, &l->name_s, &l->name_e);
        return;
    }
    for (i = s; i < e && t[i] != '='; i++) {}
    if (i < e) {
        l->kind = 2;
        l->name_s = s; l->name_e = i;
        l->val_s = i + 1; l->val_e = e;
        trim(t, &l->name_s, &l->name_e);
        trim(t, &l->val_s, &l->val_e);
    }
}

typedef struct {
    int found;
    size_t head;       /* start of the [section] line */
    size_t body;       /* start of the line after it */
    size_t end;        /* start of the next section, or the end of the text */
    size_t append_at;  /* after the last non-blank line of the section */
} Section;

static void find_section(const Ini *ini, const wch *name, Section *sec)
{
    size_t nlen = wlen(name), ns = 0, ne = nlen;
    Line l;

    trim(name, &ns, &ne);
    memset(sec, 0, sizeof *sec);
    for (size_t pos = 0; pos < ini->n; pos = l.next) {
        line_at(ini, pos, &l);
        if (l.kind == 1) {
            if (sec->found) { sec->end = l.start; return; }
            if (equal_ci(ini->t + l.name_s, l.name_e - l.name_s, name + ns, ne - ns)) {
                sec->found = 1;
                sec->head = l.start;
                sec->body = sec->append_at = l.next;
            }
        } else if (sec->found && l.start != l.end) {
            size_t s = l.start, e = l.end;
            trim(ini->t, &s, &e);
            if (s < e) sec->append_at = l.next;
        }
    }
    sec->end = ini->n;
}

/* Finds key in the section; fills l with its line. */
static int find_key(const Ini *ini, const Section *sec, const wch *key, Line *l)
{
    size_t klen = wlen(key), ks = 0, ke = klen;
    trim(key, &ks, &ke);
    if (!sec->found) return 0;
    for (size_t pos = sec->body; pos < sec->end; pos = l->next) {
        line_at(ini, pos, l);
        if (l->kind == 2 && equal_ci(ini->t + l->name_s, l->name_e - l->name_s, key + ks, ke - ks))
            return 1;
    }
    return 0;
}

/* ---------- the exported functions ---------- */

/* Appends n units of s to dst at *k. */
static void put(wch *dst, size_t *k, const wch *s, size_t n)
{
    if (n) memcpy(dst + *k, s, n * sizeof(wch));
    *k += n;
}

EXPORT uint32_t GetPrivateProfileString(const wch *section, const wch *key, const wch *def,
                                        wch *buf, uint32_t size, const wch *file)
{
    static const wch empty[1] = { 0 };
    Ini ini;
    Section sec;
    Line l;
    const wch *src = def ? def : empty;
    size_t s = 0, e = wlen(src), n;

    if (!buf || size == 0) return 0;
    buf[0] = 0;
    if (!section || !key) {                /* enumeration forms: not used, empty list */
        if (size > 1) buf[1] = 0;
        return 0;
    }
    while (e > 0 && src[e - 1] == ' ') e--;   /* Windows drops trailing blanks of the default */

    memset(&ini, 0, sizeof ini);
    if (file && ini_load(&ini, file)) {
        find_section(&ini, section, &sec);
        if (find_key(&ini, &sec, key, &l)) {
            src = ini.t; s = l.val_s; e = l.val_e;
            if (e - s >= 2 && (src[s] == '"' || src[s] == '\'') && src[e - 1] == src[s]) { s++; e--; }
        }
    }

    n = e - s;
    if (n > size - 1) n = size - 1;
    if (n) memcpy(buf, src + s, n * sizeof(wch));
    buf[n] = 0;
    ini_free(&ini);
    return (uint32_t)n;
}

EXPORT uint32_t GetPrivateProfileInt(const wch *section, const wch *key, int32_t def, const wch *file)
{
    wch buf[64];
    uint32_t value = 0;
    size_t i = 0;
    int neg = 0, digits = 0;

    if (!section || !key) return (uint32_t)def;
    GetPrivateProfileString(section, key, NULL, buf, 64, file);
    if (buf[i] == '-' || buf[i] == '+') neg = buf[i++] == '-';
    for (; buf[i] >= '0' && buf[i] <= '9'; i++, digits++)
        value = value * 10 + (uint32_t)(buf[i] - '0');
    if (!digits) return (uint32_t)def;
    return neg ? 0u - value : value;
}

EXPORT int32_t WritePrivateProfileString(const wch *section, const wch *key, const wch *value, const wch *file)
{
    Ini ini;
    Section sec;
    Line l;
    wch eol[2];
    size_t eoln = 0;
    int changed = 0, ok = 1;

    if (!section || !file) return 0;       /* a NULL section only flushes a cache on Windows */
    if (!ini_load(&ini, file)) { ini_free(&ini); return 0; }
    for (const char *c = ini.eol; *c; c++) eol[eoln++] = (wch)*c;
    find_section(&ini, section, &sec);

    if (!key) {                                            /* delete the section */
        if (sec.found) { ok = ini_splice(&ini, sec.head, sec.end, NULL, 0); changed = 1; }
    } else if (!value) {                                   /* delete the key */
        if (find_key(&ini, &sec, key, &l)) { ok = ini_splice(&ini, l.start, l.next, NULL, 0); changed = 1; }
    } else {
        static const wch open = '[', close = ']', equals = '=';
        size_t sn = wlen(section), kn = wlen(key), vn = wlen(value), k = 0, at;
        wch *text = malloc((sn + kn + vn + 8) * sizeof(wch));
        if (!text) { ini_free(&ini); return 0; }
        if (find_key(&ini, &sec, key, &l)) {               /* replace the value, keep the key */
            put(text, &k, ini.t + l.name_s, l.name_e - l.name_s);
            put(text, &k, &equals, 1);
            put(text, &k, value, vn);
            ok = ini_splice(&ini, l.start, l.end, text, k);
        } else {                                           /* add the key (and the section) */
            at = sec.found ? sec.append_at : ini.n;
            if (at > 0 && ini.t[at - 1] != '\n' && ini.t[at - 1] != '\r') put(text, &k, eol, eoln);
            if (!sec.found) {
                put(text, &k, &open, 1);
                put(text, &k, section, sn);
                put(text, &k, &close, 1);
                put(text, &k, eol, eoln);
            }
            put(text, &k, key, kn);
            put(text, &k, &equals, 1);
            put(text, &k, value, vn);
            put(text, &k, eol, eoln);
            ok = ini_splice(&ini, at, at, text, k);
        }
        free(text);
        changed = 1;
    }

    if (ok && changed) ok = ini_save(&ini);
    ini_free(&ini);
    return ok;
}

/* The "W" names Windows exports for the Unicode versions. */
EXPORT uint32_t GetPrivateProfileStringW(const wch *, const wch *, const wch *, wch *, uint32_t, const wch *)
    ALIAS("GetPrivateProfileString");
EXPORT uint32_t GetPrivateProfileIntW(const wch *, const wch *, int32_t, const wch *)
    ALIAS("GetPrivateProfileInt");
EXPORT int32_t WritePrivateProfileStringW(const wch *, const wch *, const wch *, const wch *)
    ALIAS("WritePrivateProfileString");
