#!/usr/bin/env bash
# Stand-in helper: starts the emulated driver on a pty pair (socat) and links it as COM1 in a folder.
#   stubs/start-driver.sh DIR [emulator options]   start; prints COM1, LD_PRELOAD, SOCAT_PID, DRIVER_PID
#   stubs/start-driver.sh --stop DIR               stop what a start in DIR started, remove the link
# The program opens COM<n> relative to its working directory, so DIR is where it runs (e.g. out/).
# Mono needs the ioctl shim to open a pty: run it with LD_PRELOAD=<printed path>.
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
root="$(dirname "$here")"
out="$root/out"

if [ "${1:-}" = "--stop" ]; then
  dir="$(cd "$2" && pwd)"
  for f in "$dir/.driver-emu.pid" "$dir/.driver-socat.pid"; do
    if [ -f "$f" ]; then
      pid="$(cat "$f")"
      kill -CONT "$pid" 2>/dev/null || true
      kill "$pid" 2>/dev/null || true
      # socat removes its link when it ends: wait for it, so a start that follows keeps its own link.
      for _ in $(seq 50); do ps -o stat= -p "$pid" 2>/dev/null | grep -q "^[^Z]" || break; sleep 0.1; done
      rm -f "$f"
    fi
  done
  rm -f "$dir/COM1" "$dir/.driver-cmd.sh"
  echo "driver stopped"
  exit 0
fi

dir="$(cd "${1:?usage: start-driver.sh DIR [emulator options] | --stop DIR}" && pwd)"
shift
mkdir -p "$out"
# The shim and the emulator are built once.
if [ ! -f "$out/libptyshim.so" ] || [ "$here/ptyshim/ptyshim.c" -nt "$out/libptyshim.so" ]; then
  gcc -shared -fPIC -O2 -o "$out/libptyshim.so" "$here/ptyshim/ptyshim.c" -ldl
fi
if [ ! -f "$out/DriverEmulator.exe" ]; then
  dotnet build "$here/DriverEmulator/DriverEmulator.csproj" >/dev/null
fi

# socat runs the emulator on the other end of the pty; the wrapper keeps the arguments out of
# socat's address syntax and records the emulator's pid.
{
  echo '#!/usr/bin/env bash'
  echo "echo \$\$ > '$dir/.driver-emu.pid'"
  printf 'exec mono %q' "$out/DriverEmulator.exe"
  for a in "$@"; do printf ' %q' "$a"; done
  echo
} > "$dir/.driver-cmd.sh"
chmod +x "$dir/.driver-cmd.sh"
rm -f "$dir/COM1" "$dir/.driver-emu.pid"
socat pty,raw,echo=0,link="$dir/COM1" EXEC:"$dir/.driver-cmd.sh" </dev/null >/dev/null 2>"$dir/.driver.log" &
echo $! > "$dir/.driver-socat.pid"
for _ in $(seq 300); do
  if [ -L "$dir/COM1" ] && [ -s "$dir/.driver-emu.pid" ] && grep -q ready "$dir/.driver.log"; then break; fi
  sleep 0.1
done
if ! grep -q ready "$dir/.driver.log"; then
  cat "$dir/.driver.log" >&2
  "$0" --stop "$dir" >/dev/null
  echo "driver did not start" >&2
  exit 1
fi
echo "COM1=$dir/COM1 -> $(readlink "$dir/COM1")"
echo "LD_PRELOAD=$out/libptyshim.so"
echo "SOCAT_PID=$(cat "$dir/.driver-socat.pid")"
echo "DRIVER_PID=$(cat "$dir/.driver-emu.pid")"
