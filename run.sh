#!/usr/bin/env bash
# ./run.sh http|serial|llrp : builds, starts the stand-in reader for that mode, sets [OTHERS] ip_address
# in the output folder's HTTPClient_demo.ini and starts the program there (under xvfb-run when no DISPLAY).
set -e
cd "$(dirname "$0")"
mode=${1:-http}
dotnet build HTTPClient_demo.sln -nologo -v q
out=$PWD/HTTPClient_demo/bin/Debug/net48
pids=()
trap 'kill "${pids[@]}" 2>/dev/null || true' EXIT
preload=
case $mode in
    http)
        pids+=("$(stubs/line.sh READER "$out")")
        LD_PRELOAD=$(stubs/line.sh --shim) mono stubs/HttpReader/bin/Debug/net48/HttpReader.exe "$out/READER" &
        pids+=($!)
        ip=127.0.0.1 ;;
    serial)
        pids+=("$(stubs/line.sh COM3 "$out")")
        preload=$(stubs/line.sh --shim)
        ip=COM3 ;;
    llrp)
        mono stubs/LlrpReader/bin/Debug/net48/LlrpReader.exe stubs/tags.txt &
        pids+=($!)
        ip=127.0.0.1:5084 ;;
    *) echo "usage: $0 http|serial|llrp" >&2; exit 2 ;;
esac
sed -i "s/^ip_address=.*/ip_address=$ip/" "$out/HTTPClient_demo.ini"
cd "$out"
if [ -n "$DISPLAY" ]; then x=; else x="xvfb-run -a"; fi
[ -z "$preload" ] || export LD_PRELOAD=$preload
$x mono HTTPClient_demo.exe
