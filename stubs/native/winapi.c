/*
 * Stand-in for the Windows libraries user32.dll and dwmapi.dll, which FormEx P/Invokes.
 * Mono on Linux has neither; this answers as a Windows without desktop composition does.
 * The build compiles it with gcc into libuser32.so and libdwmapi.so beside the program.
 */
#include <stdint.h>

#define SLOTS 64

/* Window longs set through SetWindowLong, kept per window and index. */
static struct { intptr_t hwnd; int index; int value; } slots[SLOTS];

static int find(intptr_t hwnd, int index, int add)
{
    int i;
    for (i = 0; i < SLOTS; i++)
        if (slots[i].hwnd == hwnd && slots[i].index == index)
            return i;
    for (i = 0; add && i < SLOTS; i++)
        if (slots[i].hwnd == 0)
        {
            slots[i].hwnd = hwnd;
            slots[i].index = index;
            slots[i].value = 0;
            return i;
        }
    return -1;
}

int GetWindowLong(intptr_t hwnd, int index)
{
    int i = find(hwnd, index, 0);
    return i < 0 ? 0 : slots[i].value;
}

intptr_t SetWindowLong(intptr_t hwnd, int index, int value)
{
    int i = find(hwnd, index, 1), old;
    if (i < 0)
        return 0;
    old = slots[i].value;
    slots[i].value = value;
    return old;
}

/* Composition is off: FormEx then uses the class-style shadow and never calls the two below. */
int DwmIsCompositionEnabled(int *enabled)
{
    *enabled = 0;
    return 0;
}

int DwmSetWindowAttribute(intptr_t hwnd, int attr, int *value, int size)
{
    return 0;
}

int DwmExtendFrameIntoClientArea(intptr_t hwnd, void *margins)
{
    return 0;
}
