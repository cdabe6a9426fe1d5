#!/usr/bin/env bash
# NTP stand-in: Debian's chrony on 127.0.0.1:123, and /etc/hosts lines pointing the NTP pool host names that
# NetworkStateManager names at 127.0.0.1. Idempotent: installs chrony when it is missing, starts it when it is not running.
set -e
here=$(cd "$(dirname "$0")" && pwd)
if ! command -v chronyd >/dev/null; then
    (apt-get update -qq && DEBIAN_FRONTEND=noninteractive apt-get install -y -qq chrony) >/dev/null
fi
for host in pool.ntp.org 0.pool.ntp.org 1.pool.ntp.org 2.pool.ntp.org 3.pool.ntp.org; do
    grep -qE "^127\.0\.0\.1[[:space:]]+${host//./\\.}\$" /etc/hosts || echo "127.0.0.1 $host" >> /etc/hosts
done
if ! pgrep -x chronyd >/dev/null; then
    chronyd -x -f "$here/chrony.conf"
fi
