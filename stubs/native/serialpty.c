/* LD_PRELOAD stand-in for two things a serial port on a pseudo-terminal under Mono lacks:
 * - modem lines: a pseudo-terminal has none, and Mono's SerialPort.Open sets RTS, so the
 *   modem-line ioctls succeed here when the real call fails;
 * - a ReadExisting that returns at once: Mono waits for data up to the read timeout and then
 *   throws, where .NET returns an empty string. After a terminal reports no bytes waiting
 *   (FIONREAD of 0), the same thread's next single poll of it reports it readable, so the read
 *   of 0 bytes returns. A read of a terminal that another thread has just emptied, which fails
 *   with EAGAIN and which Mono throws as an IOException, returns 0 bytes as well. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <poll.h>
#include <stdarg.h>
#include <sys/ioctl.h>
#include <unistd.h>

/* for each thread, the terminal its last FIONREAD found empty (-1: none); kept per thread, as
 * another thread's poll or FIONREAD of the same terminal must not take or clear it */
static __thread int empty_terminal = -1;

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real)(int, unsigned long, void *);
    va_list args;
    void *arg;
    int result;

    va_start(args, request);
    arg = va_arg(args, void *);
    va_end(args);
    if (!real)
        real = (int (*)(int, unsigned long, void *))dlsym(RTLD_NEXT, "ioctl");
    result = real(fd, request, arg);
    if (result < 0 && (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC))
    {
        if (request == TIOCMGET)
            *(int *)arg = 0;
        return 0;
    }
    if (request == FIONREAD && result == 0)
        empty_terminal = *(int *)arg == 0 && isatty(fd) ? fd : -1;
    return result;
}

int poll(struct pollfd *fds, nfds_t count, int timeout)
{
    static int (*real)(struct pollfd *, nfds_t, int);

    if (!real)
        real = (int (*)(struct pollfd *, nfds_t, int))dlsym(RTLD_NEXT, "poll");
    if (count == 1 && fds[0].fd >= 0 && fds[0].fd == empty_terminal)
    {
        empty_terminal = -1;
        fds[0].revents = POLLIN;
        return 1;
    }
    return real(fds, count, timeout);
}

ssize_t read(int fd, void *buffer, size_t count)
{
    static ssize_t (*real)(int, void *, size_t);
    ssize_t result;

    if (!real)
        real = (ssize_t (*)(int, void *, size_t))dlsym(RTLD_NEXT, "read");
    result = real(fd, buffer, count);
    if (result < 0 && errno == EAGAIN)
    {
        if (isatty(fd))
            return 0;
        errno = EAGAIN;
    }
    return result;
}
