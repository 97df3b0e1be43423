#!/usr/bin/env bash
# Builds both programs, the tests and the stand-ins in stubs/, then runs the tests under Mono with
# a throw-away HOME and registry, so that no test reads or writes a real one.
set -euo pipefail
cd "$(dirname "$0")"
export DOTNET_CLI_TELEMETRY_OPTOUT=1 DOTNET_NOLOGO=1
export NUGET_PACKAGES="${NUGET_PACKAGES:-$HOME/.nuget/packages}"
export DOTNET_CLI_HOME="${DOTNET_CLI_HOME:-$HOME}"

dotnet build Projects.sln

tmp=$(mktemp -d)
trap 'rm -rf "$tmp"' EXIT
mkdir -p "$tmp/home/.mono" "$tmp/registry" "$tmp/stubs"

# The stand-ins for the keyboard device library and the Windows calls on its path. Mono's own
# config maps kernel32.dll elsewhere, so the user config in the test HOME maps them here.
gcc -Wall -shared -fPIC -o "$tmp/stubs/libkeyboard.so" stubs/keyboard.c
gcc -Wall -shared -fPIC -o "$tmp/stubs/libwindows.so" stubs/windows.c -ldl
cat > "$tmp/home/.mono/config" <<CONFIG
<configuration>
  <dllmap dll="kernel32" target="$tmp/stubs/libwindows.so"/>
  <dllmap dll="kernel32.dll" target="$tmp/stubs/libwindows.so"/>
  <dllmap dll="user32.dll" target="$tmp/stubs/libwindows.so"/>
</configuration>
CONFIG
export KBD_STUB_LIBRARY="$tmp/stubs/libkeyboard.so" KBD_STUB_STATE="$tmp/stubs/device.state"

set +e
HOME="$tmp/home" MONO_REGISTRY_PATH="$tmp/registry" \
  dotnet test Projects.sln --no-build -m:1 2>&1 | tee "$tmp/test.log"
status=${PIPESTATUS[0]}
set -e
# The runner's summaries (one a test project), added up as the plain closing line.
grep -E '(Passed|Failed)! +- ' "$tmp/test.log" |
  sed -E 's/.*Failed: +([0-9]+), Passed: +([0-9]+).*/\2 \1/' |
  awk '{ p += $1; f += $2 } END { printf "%d passed, %d failed\n", p, f }'
exit "$status"
