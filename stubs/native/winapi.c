/* 替身: Windows kernel32 的 GetPrivateProfileString 与 user32 的 SetParent (经 App.config 的 dllmap 指向本库)。
   Mono 以 UTF-8 传入字符串。 */
#include <stdio.h>
#include <string.h>
#include <strings.h>
#include <ctype.h>

static char *trim(char *s)
{
    char *e = s + strlen(s);
    while (isspace((unsigned char)*s)) s++;
    while (e > s && isspace((unsigned char)e[-1])) e--;
    *e = 0;
    return s;
}

/* 节名、键名不分大小写, 值去掉两端空白与成对引号; 找不到时取默认值; 最多复制 size-1 字节并以 NUL 结尾, 返回复制的长度 */
long long GetPrivateProfileString(const char *section, const char *key, const char *def, char *retVal, int size, const char *filePath)
{
    char line[4096], val[4096];
    int in = 0, found = 0;
    size_t n;
    FILE *f = fopen(filePath, "r");
    snprintf(val, sizeof val, "%s", def ? def : "");
    while (f && !found && fgets(line, sizeof line, f)) {
        char *s = trim(strncmp(line, "\xEF\xBB\xBF", 3) ? line : line + 3), *eq = strchr(s, '=');
        if (*s == '[' && s[strlen(s) - 1] == ']') {
            s[strlen(s) - 1] = 0;
            in = !strcasecmp(trim(s + 1), section);
        } else if (in && eq) {
            *eq = 0;
            if ((found = !strcasecmp(trim(s), key))) {
                char *v = trim(eq + 1);
                n = strlen(v);
                if (n > 1 && (*v == '"' || *v == '\'') && v[n - 1] == *v) {
                    v[n - 1] = 0;
                    v++;
                }
                snprintf(val, sizeof val, "%s", v);
            }
        }
    }
    if (f) fclose(f);
    if (size <= 0) return 0;
    n = strlen(val);
    if (n > (size_t)size - 1) {
        n = size - 1;
        while (n > 0 && (val[n] & 0xC0) == 0x80) n--;
    }
    memcpy(retVal, val, n);
    retVal[n] = 0;
    return n;
}

int SetParent(int hWndChild, int hWndNewParent)
{
    return 0;
}
