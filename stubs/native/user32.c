/* Stand-in for the two Windows user32.dll calls the licence box makes under Mono: a scroll range
 * of 0..0 and a scroll position of 0,0, so the box counts as scrolled to its end once the user
 * scrolls it. */
#include <stdint.h>

typedef struct { int32_t x, y; } POINT;

int GetScrollRange(void *hwnd, int32_t bar, int32_t *min, int32_t *max)
{
    (void)hwnd;
    (void)bar;
    *min = 0;
    *max = 0;
    return 1;
}

void *SendMessage(void *hwnd, int32_t msg, int32_t wparam, POINT *lparam)
{
    (void)hwnd;
    (void)msg;
    (void)wparam;
    lparam->x = 0;
    lparam->y = 0;
    return 0;
}
