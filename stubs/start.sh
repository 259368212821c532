#!/bin/bash
# Starts ZalvoLix under mono on simulated Norrodex 293 phones, the stand-ins in stubs/ for the phone on its
# FTDI USB serial adapter (PhoneSimulator on a socat pty pair, registered in Mono's file registry; ttyshim.so
# preloaded for the pty's modem lines and kernel32's GetShortPathName), for AudioTranscoder.exe and for a sound card
# (asound.conf).
# Builds what is needed first, and ends everything it started when the program ends.
#   stubs/start.sh [--phones N] [--no-build]
#     --phones N   number of simulated phones (default 1; 0: no phone, 2: the program asks which one)
#     --no-build   skip the builds (already built)
# While it runs, "ring <number>" written to the FIFO it names makes a phone ring, e.g.
#   echo "ring 4711" > /tmp/zalvolix.XXXXXX/phone1.in
set -e
root=$(cd "$(dirname "${BASH_SOURCE[0]}")/.." && pwd)
out=$root/src/bin/Debug/net48
phones=1
build=1
while [ $# -gt 0 ]; do
	case "$1" in
	--phones) phones=$2; shift 2 ;;
	--no-build) build=0; shift ;;
	*) echo "usage: stubs/start.sh [--phones N] [--no-build]" >&2; exit 2 ;;
	esac
done

if [ $build = 1 ]; then
	dotnet build "$root/src/ZalvoLix.csproj"
	if [ -f "$root/stubs/AudioTranscoder/AudioTranscoder.csproj" ]; then
		dotnet build "$root/stubs/AudioTranscoder/AudioTranscoder.csproj" -o "$out"
	fi
	"$root/stubs/phones.sh" build
fi

run=$(mktemp -d /tmp/zalvolix.XXXXXX)
# the program's processes: the one started here and any that Application.Restart (Language menu) starts
programs() {
	for pid in $(pgrep -f ZalvoLix.exe); do
		grep -qsa "MONO_REGISTRY_PATH=$run/registry" "/proc/$pid/environ" && echo "$pid"
	done
}
cleanup() {
	set +e
	kill $(programs) 2>/dev/null
	"$root/stubs/phones.sh" stop "$run"
	rm -rf "$run"
}
trap cleanup EXIT
trap 'exit 130' INT TERM

"$root/stubs/phones.sh" start "$run" "$phones"
for ((i = 1; i <= phones; i++)); do
	echo "phone $i: $run/phone$i.port; make it ring: echo \"ring <number>\" > $run/phone$i.in"
done

cd "$out"
MONO_REGISTRY_PATH=$run/registry LD_PRELOAD=$root/stubs/bin/ttyshim.so ALSA_CONFIG_PATH=$root/stubs/asound.conf mono ZalvoLix.exe &
status=0
wait $! || status=$?
while [ -n "$(programs)" ]; do
	sleep 1
done
exit $status
