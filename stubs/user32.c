/* Stand-in for the three user32.dll calls of the program (HTTPClient_demo/src/Form1.cs): SetCapture,
 * ReleaseCapture and SendMessage, which its panels' MouseDown handlers use to let Windows drag a panel.
 * Own code. Under Mono on X11 there is no user32; these do nothing, so a panel stays where it is instead of
 * the program dying on a click. Built by HTTPClient_demo/HTTPClient_demo.csproj into the output folder as User32.dll
 * and user32.dll (both spellings the program imports), which Mono's DllImport finds there. */
#include <stdint.h>

int SetCapture(intptr_t hWnd) { (void)hWnd; return 0; }
int ReleaseCapture(void) { return 1; }
int SendMessage(intptr_t hWnd, int msg, intptr_t wParam, intptr_t lParam)
{
    (void)hWnd; (void)msg; (void)wParam; (void)lParam;
    return 0;
}
