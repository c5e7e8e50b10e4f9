#!/usr/bin/env bash
# Starts the server stand-in on 127.0.0.1, then the game with http_proxy pointing at it.
set -euo pipefail
cd "$(dirname "$0")/.."
port=${PORT:-5055}
dotnet build stubs/server/Server.csproj -v q --nologo >/dev/null
dotnet build example/Example.csproj -v q --nologo >/dev/null
dotnet stubs/server/bin/Debug/net10.0/Server.dll --urls "http://127.0.0.1:$port" >/dev/null &
server=$!
trap 'kill $server' EXIT
for _ in $(seq 50); do curl -s -o /dev/null "http://127.0.0.1:$port/" && break; sleep 0.2; done
http_proxy="http://127.0.0.1:$port" dotnet example/bin/Debug/net10.0/Example.dll "$@"
