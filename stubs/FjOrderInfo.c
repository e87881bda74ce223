/* Device stand-in for the vendor library's GetInfo64, which reads the machine's factory order
   data. That data decides which royalty (paid) applications are installed, so this answers
   unpaid: sixteen '@' (no bit 0-5 set in any byte, and index 9 is not '0'). Only a test's own
   call to SetInfo64, in the same process, gives another answer. */
#include <stdlib.h>
#include <string.h>

static char info[256] = "@@@@@@@@@@@@@@@@";

/* The marshaller frees the returned string, so it gets a copy */
char *GetInfo64(void)
{
    return strdup(info);
}

void SetInfo64(const char *value)
{
    strncpy(info, value, sizeof info - 1);
}
