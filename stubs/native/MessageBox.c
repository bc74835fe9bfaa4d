/* Stand-in for the native "MessageBox" plug-in: no window system here. It writes the text to
   standard error and answers OK (true). */
#include <stdio.h>

int MessageBoxOkCancel(const char *text)
{
    fprintf(stderr, "[MessageBox] %s [OK/Cancel] -> OK\n", text);
    return 1;
}
