#!/usr/bin/env bash
# Stops the nginx and fastcgi-mono-server4 that start.sh started.
[ -f /tmp/mfpws/nginx.pid ] && kill "$(cat /tmp/mfpws/nginx.pid)" 2>/dev/null
[ -f /tmp/mfpws/fastcgi.pid ] && kill "$(cat /tmp/mfpws/fastcgi.pid)" 2>/dev/null
rm -f /tmp/mfpws/nginx.pid /tmp/mfpws/fastcgi.pid
exit 0
