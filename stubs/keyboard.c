/*
 * Stand-in for the native keyboard device library that BaseUtilityAPI loads from the path in
 * HKLM SYSTEM\CurrentControlSet\Services\TPHKLOAD\Settings. It is no driver: it keeps the
 * device's state in the file that stub.h reads (names below), so that the program's own code
 * runs on Linux and a test can set the device up and see what the program did to it.
 *
 *   version   keyboard version (low word 0x1600, feature bits in the high word)
 *   options   keyboard layout options (the hidden-key bits)
 *   capability  function capability bits
 *   fnstate   Fn state word: 0x100 F1-F12 primary, 0x10 sticky, 0x01 Fn lock, and the
 *             capability bits 0x1000000, 0x100000, 0x10000
 *   location  1 when the Fn and Ctrl keys are swapped
 *   reboot    1 when a change asks for a restart
 *   restarts  how many restarts were asked for
 *
 * BOOL is a 4-byte int, as the delegates in BaseUtilityAPI marshal bool.
 */
#include <stdint.h>
#include <stdio.h>
#include "stub.h"

typedef int32_t BOOL;

static void set_bit(const char *name, unsigned long long bit, BOOL on)
{
    unsigned long long value = state_get(name);
    state_set(name, on ? (value | bit) : (value & ~bit));
}

BOOL GetFunctionCapability(uint32_t *capability)
{
    *capability = (uint32_t)state_get("capability");
    return 1;
}

BOOL GetFnState(uint32_t *state)
{
    *state = (uint32_t)state_get("fnstate");
    return 1;
}

BOOL SelectPrimaryFunction(BOOL enable, BOOL *reboot)
{
    set_bit("fnstate", 0x100, enable);
    *reboot = state_get("reboot") != 0;
    return 1;
}

BOOL EnableFnSticky(BOOL enable)
{
    set_bit("fnstate", 0x10, enable);
    return 1;
}

BOOL LockFnLock(BOOL lock)
{
    set_bit("fnstate", 0x01, lock);
    return 1;
}

BOOL RestartMachine(void)
{
    state_set("restarts", state_get("restarts") + 1);
    return 1;
}

BOOL GetKeyboardLayoutOptions(uint32_t *options)
{
    *options = (uint32_t)state_get("options");
    return 1;
}

BOOL GetKeyboardVersion(uint32_t *version)
{
    *version = (uint32_t)state_get("version");
    return 1;
}

BOOL GetFnKeyLocation(BOOL *swapped)
{
    *swapped = state_get("location") != 0;
    return 1;
}

BOOL SetFnKeyLocation(BOOL swap, BOOL *reboot)
{
    state_set("location", swap ? 1 : 0);
    *reboot = state_get("reboot") != 0;
    return 1;
}

/* A Windows executable starts with "MZ". */
BOOL IsWindowsExecutable(const uint16_t *fileName)
{
    char path[4096];
    unsigned char magic[2];
    FILE *file;
    BOOL result = 0;

    utf16_to_utf8(fileName, path, sizeof(path));
    file = fopen(path, "rb");
    if (file)
    {
        result = fread(magic, 1, 2, file) == 2 && magic[0] == 'M' && magic[1] == 'Z';
        fclose(file);
    }
    return result;
}
