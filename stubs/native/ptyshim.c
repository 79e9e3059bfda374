/*
 * Stand-in for the modem-control lines of a real serial adapter, for a serial port that is a
 * pseudo-terminal (the socat pair of the device stand-in). Mono's SerialPort reads and sets
 * DTR/RTS with TIOCMGET/TIOCMSET, which a pty refuses with ENOTTY or EINVAL, so Open fails with
 * "Inappropriate ioctl for device". Loaded with LD_PRELOAD, this library passes every ioctl on
 * and, only when one of those four requests fails that way, answers it as a port whose lines
 * DTR, RTS, CTS, DSR and CD are all up.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <stddef.h>
#include <sys/ioctl.h>
#include <termios.h>

typedef int (*ioctl_fn)(int, unsigned long, ...);

int ioctl(int fd, unsigned long request, ...)
{
    static ioctl_fn real_ioctl;
    va_list args;
    void *arg;
    int result;

    va_start(args, request);
    arg = va_arg(args, void *);
    va_end(args);

    if (real_ioctl == NULL)
    {
        real_ioctl = (ioctl_fn)dlsym(RTLD_NEXT, "ioctl");
    }
    result = real_ioctl(fd, request, arg);
    if (result != -1 || (errno != ENOTTY && errno != EINVAL))
    {
        return result;
    }

    switch (request)
    {
    case TIOCMGET:
        if (arg != NULL)
        {
            *(int *)arg = TIOCM_DTR | TIOCM_RTS | TIOCM_CTS | TIOCM_DSR | TIOCM_CD;
        }
        return 0;
    case TIOCMSET:
    case TIOCMBIS:
    case TIOCMBIC:
        return 0;
    default:
        return -1;
    }
}
