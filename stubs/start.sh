#!/bin/bash
# Starts Ignition on Linux with the device stand-in in place of the ignition controller:
# builds if needed, opens a socat pty pair (program side /dev/ttyUSB9, device side /tmp/ignition-device),
# adds the udev by-id link of the FTDI adapter, starts the device stand-in (stubs/Device) and then
# `mono Ignition.exe` with the pty shim preloaded; under xvfb-run when there is no DISPLAY.
# Everything it started and linked is removed when Ignition exits.
# usage: stubs/start.sh [arguments for Ignition.exe]
set -u

ROOT="$(cd "$(dirname "${BASH_SOURCE[0]}")/.." && pwd)"
OUT="$ROOT/Ignition/bin/Debug"
DEVICE_OUT="$ROOT/stubs/Device/bin/Debug"
PORT=/dev/ttyUSB9
DEVICE_PORT=/tmp/ignition-device
BY_ID_DIR=/dev/serial/by-id
BY_ID_LINK="$BY_ID_DIR/usb-FTDI_FT230X_Basic_UART_IGN00001-if00-port0"

for tool in dotnet mono socat gcc; do
    command -v "$tool" >/dev/null || { echo "start.sh: $tool is not installed" >&2; exit 1; }
done

# Build when an output is missing or a source file is newer than Ignition.exe.
needs_build() {
    local f
    for f in "$OUT/Ignition.exe" "$OUT/libptyshim.so" "$OUT/libuser32stub.so" "$DEVICE_OUT/IgnitionDevice.exe"; do
        [ -e "$f" ] || return 0
    done
    [ -n "$(find "$ROOT/Ignition" "$ROOT/MelbeRen" "$ROOT/stubs" \
        \( -path '*/bin' -o -path '*/obj' \) -prune -o -type f -newer "$OUT/Ignition.exe" -print -quit)" ]
}
if needs_build; then
    (cd "$ROOT" && dotnet build Ignition.sln) || exit 1
    if [ ! -e "$DEVICE_OUT/IgnitionDevice.exe" ]; then
        (cd "$ROOT" && dotnet build stubs/Device/Device.csproj) || exit 1
    fi
fi
# Setup > Firmware update runs FirmwareUpdate.exe from the working directory ($OUT): the updater stand-in.
[ -e "$ROOT/stubs/Updater/bin/Debug/FirmwareUpdate.exe" ] || (cd "$ROOT" && dotnet build stubs/Updater/Updater.csproj) || exit 1
cp "$ROOT/stubs/Updater/bin/Debug/FirmwareUpdate.exe" "$OUT/" || exit 1

if [ -e "$PORT" ] || [ -L "$PORT" ]; then
    echo "start.sh: $PORT already exists (another stand-in running?)" >&2
    exit 1
fi

SOCAT_PID=
DEVICE_PID=
cleanup() {
    [ -n "$DEVICE_PID" ] && kill "$DEVICE_PID" 2>/dev/null
    [ -n "$SOCAT_PID" ] && kill "$SOCAT_PID" 2>/dev/null
    wait 2>/dev/null
    rm -f "$BY_ID_LINK"
    rm -f "$PORT" "$DEVICE_PORT"
}
trap cleanup EXIT
trap 'exit 130' INT TERM

socat pty,raw,echo=0,link="$PORT" pty,raw,echo=0,link="$DEVICE_PORT" &
SOCAT_PID=$!
for _ in $(seq 50); do
    [ -e "$PORT" ] && [ -e "$DEVICE_PORT" ] && break
    sleep 0.1
done
if [ ! -e "$PORT" ] || [ ! -e "$DEVICE_PORT" ]; then
    echo "start.sh: socat did not create $PORT and $DEVICE_PORT" >&2
    exit 1
fi

rm -f /tmp/ignition-cbus   # CBUS levels of an earlier run would start the device in bootloader mode
mkdir -p "$BY_ID_DIR"
ln -sf ../../ttyUSB9 "$BY_ID_LINK"

# The device stand-in prints every register the program writes ("W <address> = <value>") and reads
# this terminal's input: "S <address> = <value>" sets a register, "G <address>" shows one.
mono "$DEVICE_OUT/IgnitionDevice.exe" "$DEVICE_PORT" "$ROOT/stubs/Device/registers.txt" \
    > >(sed -u 's/^/[device] /') 2>&1 <&0 &
DEVICE_PID=$!

cd "$OUT" || exit 1
export LD_PRELOAD="$OUT/libptyshim.so"
export LANG=C.UTF-8
if [ -z "${DISPLAY:-}" ]; then
    xvfb-run -a mono Ignition.exe "$@"
else
    mono Ignition.exe "$@"
fi
