#!/bin/bash
# Stand-in for plugged-in Norrodex 293 phones on FTDI USB serial adapters: starts and stops simulated phones
# (stubs/PhoneSimulator, each on one end of a socat pty pair) and builds what they need, for stubs/start.sh
# and for tests.
#   stubs/phones.sh build              builds the simulator and the LD_PRELOAD library stubs/bin/ttyshim.so
#   stubs/phones.sh start <dir> [N]    starts N phones (default 1; 0 makes only the registry folder) and returns
#   stubs/phones.sh stop <dir>         ends what start started in <dir>
# After start, <dir> holds:
#   registry/        Mono's file registry with each phone's port: run the program with MONO_REGISTRY_PATH=<dir>/registry
#                    and LD_PRELOAD=<stubs>/bin/ttyshim.so
#   phone<i>.port    the program's end of phone i's pty pair (registered as FTDIBUS\VID_0403+PID_6001+SIM<i>)
#   phone<i>.in      a FIFO to phone i's standard input, e.g.  echo "ring 4711" > <dir>/phone1.in
#   phone<i>.log     phone i's output
set -e
stubs=$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)
simulator=$stubs/PhoneSimulator/bin/Debug/net48/PhoneSimulator.exe

case "$1" in
build)
	dotnet build "$stubs/PhoneSimulator/PhoneSimulator.csproj"
	mkdir -p "$stubs/bin"
	gcc -shared -fPIC -o "$stubs/bin/ttyshim.so" "$stubs/ttyshim.c" -ldl
	;;
start)
	dir=${2:?usage: phones.sh start <dir> [N]}
	mkdir -p "$dir/registry"
	dir=$(cd "$dir" && pwd)
	for ((i = 1; i <= ${3:-1}; i++)); do
		socat pty,raw,echo=0,link="$dir/phone$i.simend" pty,raw,echo=0,link="$dir/phone$i.port" \
			</dev/null >"$dir/socat$i.log" 2>&1 &
		echo $! >>"$dir/pids"
		for ((t = 0; t < 50; t++)); do
			[ -e "$dir/phone$i.simend" ] && [ -e "$dir/phone$i.port" ] && break
			sleep 0.1
		done
		rm -f "$dir/phone$i.in"
		mkfifo "$dir/phone$i.in"
		vendor=Simulator
		[ "$i" -gt 1 ] && vendor="Simulator $i"
		# read-write on the FIFO: opening does not block, and the simulator never sees its end
		MONO_REGISTRY_PATH="$dir/registry" mono "$simulator" "$dir/phone$i.simend" "$dir/phone$i.port" "SIM$i" "$vendor" \
			0<>"$dir/phone$i.in" >"$dir/phone$i.log" 2>&1 &
		echo $! >>"$dir/pids"
		for ((t = 0; t < 200; t++)); do
			grep -q '^ready' "$dir/phone$i.log" && break
			kill -0 $! 2>/dev/null || break
			sleep 0.1
		done
		if ! grep -q '^ready' "$dir/phone$i.log"; then
			cat "$dir/phone$i.log" >&2
			"$0" stop "$dir"
			echo "phones.sh: phone $i did not start" >&2
			exit 1
		fi
	done
	;;
stop)
	dir=${2:?usage: phones.sh stop <dir>}
	if [ -f "$dir/pids" ]; then
		for pid in $(tac "$dir/pids"); do
			kill "$pid" 2>/dev/null || true
		done
		rm -f "$dir/pids"
	fi
	;;
*)
	echo "usage: phones.sh build | start <dir> [N] | stop <dir>" >&2
	exit 2
	;;
esac
