/*
 * serialshim.c - LD_PRELOAD helper for development and tests without amplifier hardware.
 *
 * A pseudo-terminal (e.g. one end of a socat pty pair standing in for the amplifier's serial
 * line) has no modem lines, so the kernel answers TIOCMGET/TIOCMSET/TIOCMBIS/TIOCMBIC with
 * ENOTTY, and Mono's SerialPort.Open() throws "Inappropriate ioctl for device" when DtrEnable or
 * RtsEnable is set (CommPort sets both). This library wraps ioctl(): when the real call fails
 * with ENOTTY for one of those four requests, it answers success instead and keeps a small
 * per-process record of the modem lines (DTR/RTS as set by the caller; CTS, DSR and CD always
 * on), which TIOCMGET reports. Every other call, and every call that the real ioctl answers, is
 * passed through unchanged.
 *
 * Build: gcc -shared -fPIC -o stubs/serialshim.so stubs/serialshim.c -ldl
 * Use:   LD_PRELOAD=/path/to/stubs/serialshim.so mono Program.exe
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>
#include <termios.h>

typedef int (*ioctl_fn)(int, unsigned long, ...);

/* Lines a connected device would show: DTR and RTS on (the caller may change them), and the
 * device's CTS, DSR and carrier detect on. */
static int modem_lines = TIOCM_DTR | TIOCM_RTS | TIOCM_CTS | TIOCM_DSR | TIOCM_CAR;

#define CALLER_LINES (TIOCM_DTR | TIOCM_RTS)

int ioctl(int fd, unsigned long request, ...)
{
    static ioctl_fn real_ioctl;
    va_list ap;
    void *arg;
    int rc, saved;

    va_start(ap, request);
    arg = va_arg(ap, void *);
    va_end(ap);

    if (!real_ioctl)
        real_ioctl = (ioctl_fn)dlsym(RTLD_NEXT, "ioctl");
    if (!real_ioctl) {
        errno = ENOSYS;
        return -1;
    }

    rc = real_ioctl(fd, request, arg);
    if (rc != -1 || errno != ENOTTY)
        return rc;

    saved = errno;
    switch (request) {
    case TIOCMGET:
        if (!arg)
            break;
        *(int *)arg = __atomic_load_n(&modem_lines, __ATOMIC_SEQ_CST);
        return 0;
    case TIOCMSET:
        if (!arg)
            break;
        __atomic_store_n(&modem_lines,
                         (modem_lines & ~CALLER_LINES) | (*(const int *)arg & CALLER_LINES),
                         __ATOMIC_SEQ_CST);
        return 0;
    case TIOCMBIS:
        if (!arg)
            break;
        __atomic_or_fetch(&modem_lines, *(const int *)arg & CALLER_LINES, __ATOMIC_SEQ_CST);
        return 0;
    case TIOCMBIC:
        if (!arg)
            break;
        __atomic_and_fetch(&modem_lines, ~(*(const int *)arg & CALLER_LINES), __ATOMIC_SEQ_CST);
        return 0;
    }
    errno = saved;
    return rc;
}
