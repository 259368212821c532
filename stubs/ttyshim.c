/*
 * Stand-in for two things Windows and real hardware give ZalvoLix, loaded into mono with LD_PRELOAD
 * (stubs/start.sh builds it with: gcc -shared -fPIC -o ttyshim.so ttyshim.c -ldl):
 *  - the modem control lines of the phone's FTDI serial adapter: the simulated phone sits on a pty, which
 *    refuses TIOCMGET/TIOCMSET/TIOCMBIS/TIOCMBIC with ENOTTY; Mono's SerialPort.Open sets DTR and RTS that
 *    way and would fail. Here those four requests succeed when the real ioctl fails with ENOTTY.
 *  - kernel32's GetShortPathName (Utils/AudioTranscoder): Mono resolves "kernel32.dll" in its own process,
 *    so this exported symbol is found. Mono on Linux marshals its LPTStr strings as UTF-8 (checked), and
 *    Linux has no short names, so the path is copied as it is.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <string.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
	static int (*real_ioctl)(int, unsigned long, ...);
	va_list ap;
	void *arg;
	int rc;

	va_start(ap, request);
	arg = va_arg(ap, void *);
	va_end(ap);

	if (!real_ioctl)
		real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
	rc = real_ioctl(fd, request, arg);
	if (rc == -1 && errno == ENOTTY
		&& (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC)) {
		/* the lines of a plugged-in adapter: DTR and RTS set, the phone answering with DSR, CTS and CD */
		if (request == TIOCMGET && arg)
			*(int *)arg = TIOCM_DTR | TIOCM_RTS | TIOCM_DSR | TIOCM_CTS | TIOCM_CD;
		errno = 0;
		return 0;
	}
	return rc;
}

/* DWORD GetShortPathNameW(LPCWSTR longPath, LPWSTR shortPath, DWORD bufferLength), as Windows answers it:
   the length without the terminator when it fits, else the buffer size needed. */
int GetShortPathName(const char *longPath, char *shortPath, int bufferLength)
{
	int len = (int)strlen(longPath);

	if (len + 1 > bufferLength)
		return len + 1;
	memcpy(shortPath, longPath, len + 1);
	return len;
}
