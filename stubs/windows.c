/*
 * Stand-in for the few Windows calls on the keyboard library's path, for Mono on Linux (mapped
 * to "kernel32", "kernel32.dll" and "user32.dll" by a dllmap, see test.sh): kernel32's
 * LoadLibrary, GetProcAddress, FreeLibrary and GetLongPathName on top of dlopen, dlsym and
 * dlclose, and user32's GetKeyboardLayout, which returns the layout a test sets as "layout" in
 * the state file (see stub.h).
 */
#include <dlfcn.h>
#include <stdint.h>
#include "stub.h"

void *LoadLibrary(const uint16_t *fileName)
{
    char path[4096];
    utf16_to_utf8(fileName, path, sizeof(path));
    return dlopen(path, RTLD_NOW | RTLD_LOCAL);
}

void *GetProcAddress(void *module, const char *procName)
{
    return dlsym(module, procName);
}

int32_t FreeLibrary(void *module)
{
    return dlclose(module) == 0;
}

/* Linux paths have no short form: the path is copied as it is. Returns its length, or the size
   needed when the buffer is too small. */
uint32_t GetLongPathName(const uint16_t *shortPath, uint16_t *longPath, uint32_t size)
{
    uint32_t n = 0;
    while (shortPath[n])
        n++;
    if (n + 1 > size)
        return n + 1;
    memcpy(longPath, shortPath, (n + 1) * sizeof(uint16_t));
    return n;
}

/* An HKL: its high word names the layout, e.g. 0x04070407 for German. Sign-extended as on
   64-bit Windows. */
intptr_t GetKeyboardLayout(uint32_t threadId)
{
    (void)threadId;
    return (intptr_t)(int32_t)(uint32_t)state_get("layout");
}
