#!/usr/bin/env bash
# The start: the web service stand-in in the background, then the host; type the player's input
# (tap NAME, key K, wait SECONDS, event NAME [OBJECT], focus on|off, texts, quit) on standard input.
set -euo pipefail
cd "$(dirname "$0")"
PORT=${SERVER_PORT:-5080}
dotnet build host/Host.csproj -nologo -v q >/dev/null
dotnet build stubs/Server/Server.csproj -nologo -v q >/dev/null
dotnet stubs/Server/bin/Debug/net10.0/Server.dll "$PORT" "${SERVER_DATA_DIR:-server-data}" >/dev/null &
SERVER=$!
trap 'kill $SERVER 2>/dev/null' EXIT
for _ in $(seq 100); do (exec 3<>"/dev/tcp/127.0.0.1/$PORT") 2>/dev/null && break; sleep 0.1; done
WWW_HOST_MAP="gameapp.example=http://127.0.0.1:$PORT" dotnet host/bin/Debug/net10.0/Host.dll
