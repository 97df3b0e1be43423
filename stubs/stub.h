/*
 * Shared by the stand-ins in this folder. The keyboard device's state, kept in a small text file named by the
 * KBD_STUB_STATE environment variable, one "name=value" a line. The device library is loaded and
 * freed around every call, so the state lives outside it; a test writes the file before a call
 * and reads it after. A missing file or line reads as 0.
 */
#ifndef STUB_H
#define STUB_H

#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

enum { STATE_MAX = 16 };

typedef struct
{
    int count;
    char names[STATE_MAX][32];
    unsigned long long values[STATE_MAX];
} stub_state;

static inline void state_load(stub_state *state)
{
    const char *path = getenv("KBD_STUB_STATE");
    FILE *file = path ? fopen(path, "r") : NULL;
    char line[128];

    memset(state, 0, sizeof(*state));
    if (!file)
        return;
    while (state->count < STATE_MAX && fgets(line, sizeof(line), file))
    {
        char *eq = strchr(line, '=');
        if (!eq || eq - line >= 32)
            continue;
        memcpy(state->names[state->count], line, eq - line);
        state->values[state->count] = strtoull(eq + 1, NULL, 0);
        state->count++;
    }
    fclose(file);
}

static inline void state_save(const stub_state *state)
{
    const char *path = getenv("KBD_STUB_STATE");
    FILE *file = path ? fopen(path, "w") : NULL;
    int i;

    if (!file)
        return;
    for (i = 0; i < state->count; i++)
        fprintf(file, "%s=0x%llx\n", state->names[i], state->values[i]);
    fclose(file);
}

static inline unsigned long long *state_value(stub_state *state, const char *name)
{
    int i;
    for (i = 0; i < state->count; i++)
        if (strcmp(state->names[i], name) == 0)
            return &state->values[i];
    if (state->count == STATE_MAX)
        return &state->values[STATE_MAX - 1];
    strncpy(state->names[state->count], name, 31);
    state->values[state->count] = 0;
    return &state->values[state->count++];
}

static inline unsigned long long state_get(const char *name)
{
    stub_state state;
    state_load(&state);
    return *state_value(&state, name);
}

static inline void state_set(const char *name, unsigned long long value)
{
    stub_state state;
    state_load(&state);
    *state_value(&state, name) = value;
    state_save(&state);
}

/* Windows passes paths as UTF-16; Linux wants UTF-8. */
static inline void utf16_to_utf8(const uint16_t *text, char *out, size_t size)
{
    size_t n = 0;
    for (; *text && n + 4 < size; text++)
    {
        uint16_t c = *text;
        if (c < 0x80)
            out[n++] = (char)c;
        else if (c < 0x800)
        {
            out[n++] = (char)(0xC0 | (c >> 6));
            out[n++] = (char)(0x80 | (c & 0x3F));
        }
        else
        {
            out[n++] = (char)(0xE0 | (c >> 12));
            out[n++] = (char)(0x80 | ((c >> 6) & 0x3F));
            out[n++] = (char)(0x80 | (c & 0x3F));
        }
    }
    out[n] = '\0';
}

#endif
