#!/usr/bin/env bash
# Serial line to the stand-in UHF RFID module: a pty DIR/NAME wired by socat to
# stubs/RfidModule (own code; see stubs/RfidModule/Program.cs).
#   line.sh NAME DIR [TAGFILE]  start it in the background; prints the socat pid (also in DIR/NAME.pid).
#                                Module log: DIR/NAME.log; GPI/GPO files: DIR/gpi.txt, DIR/gpo.txt.
#                                Stop it with: kill "$(cat DIR/NAME.pid)"
#   line.sh --shim              build the LD_PRELOAD shim if missing and print its path.
# Whatever opens DIR/NAME with Mono's SerialPort needs LD_PRELOAD=<that path>.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
shim=$here/bin/ptyshim.so
if [ ! -e "$shim" ] || [ "$here/ptyshim.c" -nt "$shim" ]; then
    mkdir -p "$here/bin"
    gcc -shared -fPIC -o "$shim" "$here/ptyshim.c" -ldl
fi
if [ "${1:-}" = --shim ]; then echo "$shim"; exit 0; fi
[ $# -ge 2 ] || { echo "usage: $0 NAME DIR [TAGFILE] | $0 --shim" >&2; exit 2; }

name=$1
dir=$(cd "$2" && pwd)
tags=$(realpath "${3:-$here/tags.txt}")
exe=$(ls -t "$here"/RfidModule/bin/*/net48/RfidModule.exe 2>/dev/null | head -1 || true)
if [ -z "$exe" ]; then
    dotnet build "$here/RfidModule/RfidModule.csproj" -nologo -v q >&2
    exe=$here/RfidModule/bin/Debug/net48/RfidModule.exe
fi

cd "$dir"
rm -f "$name"
socat pty,link="$name",raw,echo=0 EXEC:"mono $exe $tags $dir" 2>>"$name.log" </dev/null >/dev/null &
pid=$!
echo "$pid" >"$name.pid"
for _ in $(seq 100); do
    [ -e "$name" ] && { echo "$pid"; exit 0; }
    kill -0 "$pid" 2>/dev/null || break
    sleep 0.1
done
echo "line.sh: $dir/$name did not appear; see $dir/$name.log" >&2
kill "$pid" 2>/dev/null || true
exit 1
