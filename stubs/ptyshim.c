/* Stand-in for the modem lines of a real serial port: an LD_PRELOAD shim for
 * the pty that socat gives stubs/RfidModule (the UHF RFID module stand-in).
 * Own code. Mono's SerialPort.Open sets DTR/RTS with the modem ioctls
 * TIOCMGET/TIOCMSET (and TIOCMBIS/TIOCMBIC elsewhere), which a pty refuses
 * with ENOTTY, so Open throws "Inappropriate ioctl for device". When the real
 * ioctl refuses one of these four, this shim lets it succeed (TIOCMGET reports
 * DTR/RTS as last set plus CTS, DSR, CD). Every other ioctl, and these four on
 * a device that accepts them, go to the real ioctl unchanged.
 * Build: gcc -shared -fPIC -o ptyshim.so ptyshim.c -ldl
 * Use:   LD_PRELOAD=/path/ptyshim.so mono program.exe
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>
#include <termios.h>

static int fake_lines = TIOCM_DTR | TIOCM_RTS;

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...);
    va_list ap;
    void *arg;
    int rc, *bits;

    va_start(ap, request);
    arg = va_arg(ap, void *);
    va_end(ap);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");

    rc = real_ioctl(fd, request, arg);
    if (rc != -1 || (errno != ENOTTY && errno != EINVAL))
        return rc;

    bits = (int *)arg;
    switch (request) {
    case TIOCMGET:
        if (bits)
            *bits = fake_lines | TIOCM_CTS | TIOCM_DSR | TIOCM_CD;
        break;
    case TIOCMSET:
        if (bits)
            fake_lines = *bits & (TIOCM_DTR | TIOCM_RTS);
        break;
    case TIOCMBIS:
        if (bits)
            fake_lines |= *bits & (TIOCM_DTR | TIOCM_RTS);
        break;
    case TIOCMBIC:
        if (bits)
            fake_lines &= ~*bits;
        break;
    default:
        return rc; /* errno still holds the real error */
    }
    errno = 0;
    return 0;
}
