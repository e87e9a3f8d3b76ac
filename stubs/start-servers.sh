#!/usr/bin/env bash
# Starts the server stand-ins on 127.0.0.1 and makes the device's \Windows\Keys folder:
# chrony as the NTP server (stubs/chrony/chrony.conf, -x: it never touches the clock), and
# xinetd's internal Daytime (13) and Time (37) services over TCP and UDP
# (stubs/xinetd/xinetd.conf; the system's /etc/xinetd.* is not read).
set -eu
here=$(cd "$(dirname "$0")" && pwd)
mkdir -p /Windows/Keys
pgrep -x chronyd >/dev/null || chronyd -x -f "$here/chrony/chrony.conf"
xpid=/tmp/cetimesync-xinetd.pid
{ [ -s "$xpid" ] && kill -0 "$(cat "$xpid")" 2>/dev/null; } || xinetd -f "$here/xinetd/xinetd.conf" -pidfile "$xpid"
