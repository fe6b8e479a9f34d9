#!/usr/bin/env bash
# Starts the program here: the two server stand-ins (the scheme's server on 127.0.0.1:8420, the local coordination
# service on 127.0.0.1:8525) in the background, then the host stand-in in the foreground, which starts the app and
# reads typed commands (see README). The servers stop when the host ends.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build BELVADOR.sln -v q -nologo >/dev/null
pids=()
trap 'kill "${pids[@]}" 2>/dev/null || true' EXIT
dotnet stubs/SchemeServer/bin/Debug/net10.0/SchemeServer.dll 8420 >/dev/null 2>&1 & pids+=($!); disown
if [ -f stubs/CoordinationService/bin/Debug/net10.0/CoordinationService.dll ]; then
  dotnet stubs/CoordinationService/bin/Debug/net10.0/CoordinationService.dll 8525 >/dev/null 2>&1 & pids+=($!); disown
fi
for i in $(seq 50); do (exec 3<>/dev/tcp/127.0.0.1/8420) 2>/dev/null && break; sleep 0.2; done
dotnet stubs/Host/bin/Debug/net10.0/Host.dll
