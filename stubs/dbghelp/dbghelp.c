/* Stand-in for dbghelp.dll's MiniDumpWriteDump on a machine without it (loaded by Mono as libdbghelp.so).
 * Writes a dump of the process named by its id into the file descriptor it is handed: the process's
 * /proc/<pid>/status and maps, then the bytes of each readable mapping read through /proc/<pid>/mem,
 * skipping what cannot be read. Returns TRUE (1), FALSE (0) when it cannot write. */
#include <stdint.h>
#include <stdio.h>
#include <string.h>
#include <fcntl.h>
#include <unistd.h>

static int write_all(int fd, const char *data, size_t length)
{
	while (length > 0) {
		ssize_t written = write(fd, data, length);
		if (written <= 0)
			return 0;
		data += written;
		length -= (size_t)written;
	}
	return 1;
}

static int copy_file(int fd, const char *path, const char *title)
{
	char buffer[65536];
	ssize_t got;
	int in = open(path, O_RDONLY);
	if (in < 0)
		return 0;
	snprintf(buffer, sizeof buffer, "== %s\n", title);
	int ok = write_all(fd, buffer, strlen(buffer));
	while (ok && (got = read(in, buffer, sizeof buffer)) > 0)
		ok = write_all(fd, buffer, (size_t)got);
	close(in);
	return ok;
}

int MiniDumpWriteDump(void *process, int processId, intptr_t file, int dumpType,
	void *exceptionParam, void *userStreamParam, void *callbackParam)
{
	char path[64], line[1024], header[1100], buffer[65536];
	int fd = (int)file;
	(void)process; (void)dumpType; (void)exceptionParam; (void)userStreamParam; (void)callbackParam;

	snprintf(path, sizeof path, "/proc/%d/status", processId);
	if (!copy_file(fd, path, "status"))
		return 0;
	snprintf(path, sizeof path, "/proc/%d/maps", processId);
	if (!copy_file(fd, path, "maps"))
		return 0;

	FILE *maps = fopen(path, "r");
	snprintf(path, sizeof path, "/proc/%d/mem", processId);
	int mem = open(path, O_RDONLY);
	if (maps == NULL || mem < 0) {
		if (maps != NULL) fclose(maps);
		if (mem >= 0) close(mem);
		return 0;
	}
	int ok = 1;
	while (ok && fgets(line, sizeof line, maps) != NULL) {
		unsigned long start, end;
		char perms[5];
		if (sscanf(line, "%lx-%lx %4s", &start, &end, perms) != 3 || perms[0] != 'r')
			continue;
		if (strstr(line, "[vvar]") != NULL || strstr(line, "[vsyscall]") != NULL)
			continue;
		snprintf(header, sizeof header, "== memory %s", line);
		ok = write_all(fd, header, strlen(header));
		for (unsigned long at = start; ok && at < end; ) {
			size_t want = end - at < sizeof buffer ? end - at : sizeof buffer;
			ssize_t got = pread(mem, buffer, want, (off_t)at);
			if (got <= 0) {
				at += want;
				continue;
			}
			ok = write_all(fd, buffer, (size_t)got);
			at += (unsigned long)got;
		}
	}
	fclose(maps);
	close(mem);
	return ok;
}
