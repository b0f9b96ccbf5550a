/* Stand-in for Windows' user32.dll under Mono: FindWindow and ShowWindow over X11, for the
   plugin's DllImport("user32.dll"). Built as libuser32.so by the MediaPortal stand-in's build. */
#include <string.h>
#include <X11/Xlib.h>

/* Depth-first search for the window whose title is exactly the one given. */
static Window find(Display *display, Window window, const char *title)
{
  Window found = 0, root, parent, *children = NULL;
  unsigned int count, i;
  char *name = NULL;
  if (XFetchName(display, window, &name) && name) {
    if (strcmp(name, title) == 0) found = window;
    XFree(name);
  }
  if (!found && XQueryTree(display, window, &root, &parent, &children, &count)) {
    for (i = 0; i < count && !found; i++) found = find(display, children[i], title);
    if (children) XFree(children);
  }
  return found;
}

/* The class name is not looked at; 0 when no window has that title. */
int FindWindow(const char *className, const char *windowName)
{
  Display *display = XOpenDisplay(NULL);
  int window;
  if (!display) return 0;
  window = (int)find(display, DefaultRootWindow(display), windowName);
  XCloseDisplay(display);
  return window;
}

/* Command 0 hides (unmaps) the window, any other command shows (maps) it. */
int ShowWindow(int hwnd, int command)
{
  Display *display = XOpenDisplay(NULL);
  if (!display) return 0;
  if (command == 0) XUnmapWindow(display, hwnd); else XMapWindow(display, hwnd);
  XCloseDisplay(display);
  return 1;
}
