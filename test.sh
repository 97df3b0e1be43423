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
mkdir -p "$tmp/home" "$tmp/registry"

set +e
HOME="$tmp/home" MONO_REGISTRY_PATH="$tmp/registry" \
  dotnet test tests/KBDMgr.Tests/KBDMgr.Tests.csproj --no-build 2>&1 | tee "$tmp/test.log"
status=${PIPESTATUS[0]}
set -e
# The runner's summary, as the plain closing line.
summary=$(grep -E '(Passed|Failed)! +- ' "$tmp/test.log" | tail -n 1)
passed=$(sed -E 's/.*Passed: +([0-9]+).*/\1/' <<< "$summary")
failed=$(sed -E 's/.*Failed: +([0-9]+).*/\1/' <<< "$summary")
echo "${passed:-0} passed, ${failed:-0} failed"
exit "$status"
