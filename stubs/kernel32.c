/* Stand-in for kernel32's GetPrivateProfileString, which Mono has not got: it reads one value of
   an ini file as Windows does. Section and key names match in any case, the value is trimmed, a
   missing file, section or key gives the default, and the value is cut to size - 1 characters.
   '\' in the path is taken as a separator. */
#include <ctype.h>
#include <stdio.h>
#include <string.h>
#include <strings.h>

static char *trim(char *s)
{
    char *e;
    while (isspace((unsigned char)*s))
        s++;
    e = s + strlen(s);
    while (e > s && isspace((unsigned char)e[-1]))
        *--e = '\0';
    return s;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def,
                            char *ret, int size, const char *path)
{
    char name[4096], line[4096], *p, *end;
    const char *value = def ? def : "";
    int in_section = 0;
    FILE *f;

    snprintf(name, sizeof name, "%s", path);
    for (p = name; *p; p++)
        if (*p == '\\')
            *p = '/';
    f = fopen(name, "r");
    while (f && fgets(line, sizeof line, f)) {
        p = trim(line);
        if (*p == '[' && (end = strchr(p, ']')) != NULL) {
            *end = '\0';
            in_section = strcasecmp(trim(p + 1), section) == 0;
        } else if (in_section && (end = strchr(p, '=')) != NULL) {
            *end = '\0';
            if (strcasecmp(trim(p), key) == 0) {
                value = trim(end + 1);
                break;
            }
        }
    }
    if (f)
        fclose(f);
    if (size <= 0)
        return 0;
    snprintf(ret, size, "%s", value);
    return (int)strlen(ret);
}
