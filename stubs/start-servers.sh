#!/usr/bin/env bash
# Starts the server stand-ins on 127.0.0.1 and makes the device's \Windows\Keys folder:
# chrony as the NTP server (stubs/chrony/chrony.conf, -x: it never touches the clock), and
# xinetd's internal Daytime (13) and Time (37) services over TCP and UDP
# (stubs/xinetd/xinetd.conf; the system's /etc/xinetd.* is not read).
set -eu
here=$(cd "$(dirname "$0")" && pwd)
mkdir -p /Windows/Keys
# A chronyd that the package itself started would hold port 123 without serving clients.
cpid=/tmp/cetimesync-chronyd.pid
if ! { [ -s "$cpid" ] && kill -0 "$(cat "$cpid")" 2>/dev/null; }; then
  pkill -x chronyd && sleep 1 || true
  chronyd -x -f "$here/chrony/chrony.conf"
fi
xpid=/tmp/cetimesync-xinetd.pid
{ [ -s "$xpid" ] && kill -0 "$(cat "$xpid")" 2>/dev/null; } || xinetd -f "$here/xinetd/xinetd.conf" -pidfile "$xpid"
