#!/usr/bin/env bash
# Starts the server stand-ins on 127.0.0.1 and makes the device's \Windows\Keys folder:
# chrony as the NTP server (stubs/chrony/chrony.conf, -x: it never touches the clock).
set -eu
here=$(cd "$(dirname "$0")" && pwd)
mkdir -p /Windows/Keys
pgrep -x chronyd >/dev/null || chronyd -x -f "$here/chrony/chrony.conf"
