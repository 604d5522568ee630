#!/usr/bin/env bash
# Installs the simulator's shipped data where the program looks for it (Utils.AppDir and
# Utils.UserProfileDir as Mono resolves them):
#   AppDir      = CommonApplicationData/Contoso/Contoso OSA Simulator  (Mono: /usr/share/...)
#   UserProfile = ApplicationData/Contoso/Contoso OSA Simulator         (Mono: ${XDG_CONFIG_HOME:-~/.config}/...)
# It copies data/ to AppDir/data (Simulator.config to AppDir itself, only when missing), creates
# AppDir/logs and UserProfile/WSLog, and copies app.config into the built exe's folder, the start
# command's working directory. --fresh first removes the old AppDir and user profile folder.
# Usage: bash 004_OsaSimulator/install.sh [--fresh]
set -euo pipefail

here="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
app_dir="/usr/share/Contoso/Contoso OSA Simulator"
home="${HOME:-$(getent passwd "$(id -u)" | cut -d: -f6)}"
profile_dir="${XDG_CONFIG_HOME:-$home/.config}/Contoso/Contoso OSA Simulator"

fresh=false
for arg in "$@"; do
    case "$arg" in
        --fresh) fresh=true ;;
        *) echo "usage: bash $0 [--fresh]" >&2; exit 2 ;;
    esac
done

if $fresh; then
    rm -rf "$app_dir" "$profile_dir"
fi

mkdir -p "$app_dir/data" "$app_dir/logs" "$profile_dir/WSLog"
cp -R "$here/data/." "$app_dir/data/"
# Simulator.config lives in AppDir itself; the program rewrites it (remoting port), so an
# existing one is kept.
rm -f "$app_dir/data/Simulator.config"
if [ ! -f "$app_dir/Simulator.config" ]; then
    cp "$here/data/Simulator.config" "$app_dir/Simulator.config"
fi

exe_dir="$here/bin/Debug/net48"
if [ -d "$exe_dir" ]; then
    cp "$here/app.config" "$exe_dir/app.config"
fi

echo "installed data in $app_dir"
