#!/usr/bin/env bash
# Starts the game as the README says: the NTP and web stand-ins, then the host for the given seconds (default: until
# Ctrl+C). The web stand-in serves example/content (or $GAMES_CONTENT) on port 8080 (or $GAMES_WEB_PORT).
set -e
cd "$(dirname "$0")/.."
dotnet build Games.sln -nologo -v q -clp:NoSummary
stubs/ntp/start.sh
port="${GAMES_WEB_PORT:-8080}"
dotnet stubs/Server/bin/Debug/net10.0/Server.dll "${GAMES_CONTENT:-example/content}" "$port" &
server=$!
trap 'kill $server' EXIT
until (echo > "/dev/tcp/127.0.0.1/$port") 2>/dev/null; do sleep 0.2; done
export UNITY_WEB="http://127.0.0.1:$port"
export AB_SERVICE_VALUES="${AB_SERVICE_VALUES:-$PWD/example/ab-values.json}"
export FACEBOOK_GRAPH="${FACEBOOK_GRAPH:-$PWD/example/facebook-graph.json}"
export UNITY_PERSISTENT_DATA_PATH="${UNITY_PERSISTENT_DATA_PATH:-$PWD/example/persistent}"
dotnet example/Host/bin/Debug/net10.0/Host.dll "$@"
