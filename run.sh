#!/usr/bin/env bash
# One command for each way of running the project:
#   ./run.sh build     build the console, the stand-ins, the example and the tests
#   ./run.sh test      build, then run every test
#   ./run.sh start     build, make bin/data/VelleRa.db when absent, start the stand-ins and the console
#   ./run.sh example [messages-file]   the restaurant pages (and waiter messages) with their stand-in
set -e
cd "$(dirname "$0")"
export MONO_IOMAP=all
XUNIT=~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe

build() {
    dotnet build -nologo -v q src/NorlaDor.csproj
    for p in stubs/*/*.csproj examples/*/*.csproj; do
        [ -f "$p" ] && dotnet build -nologo -v q "$p"
    done
    dotnet build -nologo -v q tests/NorlaDor.Tests/NorlaDor.Tests.csproj
}

newdb() {
    mkdir -p bin/data
    [ -f bin/data/VelleRa.db ] || sqlite3 bin/data/VelleRa.db < src/data/VelleRa.sql
}

gui() {
    if [ -n "$DISPLAY" ]; then "$@"; else xvfb-run -a "$@"; fi
}

case "${1:-start}" in
build)
    build ;;
test)
    build
    out=$(mktemp)
    set +e
    gui timeout 1500 mono "$XUNIT" bin/tests/NorlaDor.Tests.dll -noshadow | tee "$out"
    rc=${PIPESTATUS[0]}
    set -e
    # the plain closing line: N passed, N failed
    sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\), Skipped: \([0-9]*\).*/\1 \2 \3 \4/p' "$out" |
        awk '{ p = $1 - $2 - $3 - $4; f = $2 + $3; s = $4 } END { printf "%d passed, %d failed, %d skipped\n", p, f, s }'
    rm -f "$out"
    exit $rc ;;
start)
    build
    newdb
    pids=""
    trap 'kill $pids 2>/dev/null' EXIT
    # stand-in servers and programs (see README)
    mono bin/stubs/CloudServer.exe --port 8080 --port 13065 --data bin/stubs/cloud & pids="$pids $!"
    # device stand-ins: VelleRa, the POS the console watches; the AI service when t_SystemPara.FAI_Type is 2
    bin/stubs/VelleRa & pids="$pids $!"
    if [ "$(sqlite3 bin/data/VelleRa.db 'select FAI_Type from t_SystemPara')" = 2 ]; then
        mono bin/stubs/AiService.exe 17339 & pids="$pids $!"
    fi
    cd bin
    gui mono NorlaDor.exe ;;
example)
    # the restaurant pages and the waiter-app handler, against the admin/hub stand-in
    build
    shift
    pids=""
    trap 'kill $pids 2>/dev/null' EXIT
    mono bin/stubs/AdminServer.exe --port 8090 --data bin/stubs/admin & pids="$pids $!"
    cd bin
    gui mono RestaurantExample.exe "$@" ;;
*)
    echo "usage: $0 build|test|start|example" >&2; exit 2 ;;
esac
