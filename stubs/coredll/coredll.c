/*
 * Stand-in for the device's native library coredll.dll (Windows CE), for running the program
 * under Mono on Linux. It holds only the functions the program calls and answers them with this
 * machine's real figures: memory from sysinfo, the object store and the disks from statvfs, and
 * a device ID made from this machine's identity. Built as libcoredll.so beside MemInfo.exe.
 */
#include <stdint.h>
#include <stdio.h>
#include <string.h>
#include <unistd.h>
#include <sys/statvfs.h>
#include <sys/sysinfo.h>

typedef struct {
	int32_t dwLength, dwMemoryLoad, dwTotalPhys, dwAvailPhys;
	int32_t dwTotalPageFile, dwAvailPageFile, dwTotalVirtual, dwAvailVirtual;
} MEMORYSTATUS;

typedef struct {
	int32_t dwStoreSize, dwFreeSize;
} STORE_INFORMATION;

#define INT32_LIMIT 2147483647ULL
#define IOCTL_HAL_GET_DEVICEID 0x01010054
#define DEVICE_ID_HEADER 20
#define DEVICE_ID_PART 8

/* The 32-bit fields cannot hold a figure above 2^31-1: the total is capped and its free part
   scaled by the same factor, so the used share stays true. */
static void fit32(unsigned long long total, unsigned long long avail, int32_t *total32, int32_t *avail32)
{
	if (total > INT32_LIMIT) {
		avail = (unsigned long long)((long double)avail * INT32_LIMIT / total);
		total = INT32_LIMIT;
	}
	*total32 = (int32_t)total;
	*avail32 = (int32_t)avail;
}

void GlobalMemoryStatus(MEMORYSTATUS *status)
{
	struct sysinfo info;
	unsigned long long unit, total, avail;

	memset(status, 0, sizeof(*status));
	status->dwLength = sizeof(*status);
	if (sysinfo(&info) != 0)
		return;
	unit = info.mem_unit;
	total = info.totalram * unit;
	avail = (info.freeram + info.bufferram) * unit;
	status->dwMemoryLoad = total ? (int32_t)(100 * (total - avail) / total) : 0;
	fit32(total, avail, &status->dwTotalPhys, &status->dwAvailPhys);
	fit32(info.totalswap * unit, info.freeswap * unit, &status->dwTotalPageFile, &status->dwAvailPageFile);
	fit32(total + info.totalswap * unit, avail + info.freeswap * unit, &status->dwTotalVirtual, &status->dwAvailVirtual);
}

/* "" is the root; "SD Card" and "\SD Card" both mean "/SD Card"; backslashes are separators. */
static void device_path(const char *path, char *out, size_t size)
{
	size_t n = 0;

	out[n++] = '/';
	for (; path && *path && n + 1 < size; path++) {
		char c = (*path == '\\') ? '/' : *path;
		if (!(c == '/' && out[n - 1] == '/'))
			out[n++] = c;
	}
	out[n] = '\0';
}

int GetDiskFreeSpaceEx(const char *directoryName, int64_t *freeBytesAvailableToCaller,
	int64_t *totalNumberOfBytes, int64_t *totalNumberOfFreeBytes)
{
	char path[4096];
	struct statvfs fs;

	device_path(directoryName, path, sizeof(path));
	if (statvfs(path, &fs) != 0)
		return 0;
	*freeBytesAvailableToCaller = (int64_t)fs.f_bavail * fs.f_frsize;
	*totalNumberOfBytes = (int64_t)fs.f_blocks * fs.f_frsize;
	*totalNumberOfFreeBytes = (int64_t)fs.f_bfree * fs.f_frsize;
	return 1;
}

int GetStoreInformation(STORE_INFORMATION *storeInfo)
{
	struct statvfs fs;

	if (statvfs("/", &fs) != 0)
		return 0;
	fit32((unsigned long long)fs.f_blocks * fs.f_frsize, (unsigned long long)fs.f_bavail * fs.f_frsize,
		&storeInfo->dwStoreSize, &storeInfo->dwFreeSize);
	return 1;
}

/* 16 bytes of identity: /etc/machine-id read as hex, else the host name folded by FNV-1a. */
static void machine_identity(unsigned char id[2 * DEVICE_ID_PART])
{
	char text[256] = "";
	FILE *file = fopen("/etc/machine-id", "r");
	unsigned long long hash = 1469598103934665603ULL;
	size_t i;

	if (file) {
		unsigned int byte;
		for (i = 0; i < 2 * DEVICE_ID_PART && fscanf(file, "%2x", &byte) == 1; i++)
			id[i] = (unsigned char)byte;
		fclose(file);
		if (i == 2 * DEVICE_ID_PART)
			return;
	}
	gethostname(text, sizeof(text) - 1);
	for (i = 0; i < 2 * DEVICE_ID_PART; i++) {
		const char *c;
		for (c = text; *c; c++)
			hash = (hash ^ (unsigned char)*c) * 1099511628211ULL;
		hash = (hash ^ i) * 1099511628211ULL;
		id[i] = (unsigned char)(hash >> 56);
	}
}

/* Answers IOCTL_HAL_GET_DEVICEID only: a DEVICE_ID (five 32-bit header fields, then the preset
   and platform ID bytes). A buffer too small for it gets dwSize alone and false. */
int KernelIoControl(uint32_t ioControlCode, void *inBuf, uint32_t inBufSize, unsigned char *outBuf,
	uint32_t outBufSize, uint32_t *bytesReturned)
{
	int32_t header[5] = { DEVICE_ID_HEADER + 2 * DEVICE_ID_PART, DEVICE_ID_HEADER, DEVICE_ID_PART,
		DEVICE_ID_HEADER + DEVICE_ID_PART, DEVICE_ID_PART };

	(void)inBuf;
	(void)inBufSize;
	if (ioControlCode != IOCTL_HAL_GET_DEVICEID || outBuf == NULL)
		return 0;
	if (outBufSize < (uint32_t)header[0]) {
		if (outBufSize >= sizeof(int32_t))
			memcpy(outBuf, &header[0], sizeof(int32_t));
		return 0;
	}
	memcpy(outBuf, header, sizeof(header));
	machine_identity(outBuf + DEVICE_ID_HEADER);
	if (bytesReturned)
		*bytesReturned = header[0];
	return 1;
}
