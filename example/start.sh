#!/usr/bin/env bash
# Starts the game as the README says: the stand-ins it needs, then the host for the given seconds (default: until Ctrl+C).
set -e
cd "$(dirname "$0")/.."
stubs/ntp/start.sh
export UNITY_PERSISTENT_DATA_PATH="${UNITY_PERSISTENT_DATA_PATH:-$PWD/example/persistent}"
dotnet run --project example/Host -- "$@"
