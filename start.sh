#!/bin/sh
# Builds and starts the program from its output folder (which holds client.ini), with the
# stand-in contract-master data server on 127.0.0.1:18765 (client.ini's DATA_SERVER).
set -e
cd "$(dirname "$0")"
dotnet build src/M4.csproj -nologo -v q
sh stubs/DataServer/serve.sh 18765 &
server=$!
trap 'kill $server' EXIT
cd src/bin/Debug/net48
TZ=Asia/Kolkata MONO_IOMAP=all mono M4.exe
