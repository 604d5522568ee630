#!/usr/bin/env bash
# Deploys the built web service into /srv/osa/MfpWebServices and starts it behind nginx:
# http://127.0.0.1:8089/MFPCoreWS.asmx. The service reads the simulator's Simulator.config from the
# folder named like its own with MfpWebServices replaced by OsaSimulator, so /srv/osa/OsaSimulator
# links to the simulator's AppDir, where the simulator saves it. Start the simulator first.
set -euo pipefail
here="$(cd "$(dirname "$0")/.." && pwd)"
deploy=/srv/osa/MfpWebServices
mkdir -p "$deploy/bin" /tmp/mfpws
cp "$here/MFPCoreWS.asmx" "$here/web.config" "$deploy/"
cp "$here"/bin/Debug/net48/*.dll "$deploy/bin/"
ln -sfn "/usr/share/Contoso/Contoso OSA Simulator" /srv/osa/OsaSimulator
bash "$(dirname "$0")/stop.sh"
MONO_IOMAP=all nohup fastcgi-mono-server4 /applications=/:"$deploy" /socket=tcp:127.0.0.1:9089 \
    > /tmp/mfpws/fastcgi.log 2>&1 &
echo $! > /tmp/mfpws/fastcgi.pid
nginx -c "$(cd "$(dirname "$0")" && pwd)/nginx.conf" -p /tmp/mfpws
for i in $(seq 1 60); do
    if curl -sf -o /dev/null "http://127.0.0.1:8089/MFPCoreWS.asmx?wsdl"; then
        echo "MFPCoreWS is up at http://127.0.0.1:8089/MFPCoreWS.asmx"
        exit 0
    fi
    sleep 1
done
echo "MFPCoreWS did not answer; see /tmp/mfpws/fastcgi.log" >&2
exit 1
