/* Stand-in for the native "MessageBox" plug-in: no window system here. It writes the text to
   standard error and answers as the environment variable MESSAGEBOX_ANSWER says: Cancel (false),
   or OK (true) when it is unset or anything else. */
#include <stdio.h>
#include <stdlib.h>
#include <strings.h>

int MessageBoxOkCancel(const char *text)
{
    const char *answer = getenv("MESSAGEBOX_ANSWER");
    int ok = answer == NULL || strcasecmp(answer, "Cancel") != 0;
    fprintf(stderr, "[MessageBox] %s [OK/Cancel] -> %s\n", text, ok ? "OK" : "Cancel");
    return ok;
}
