#!/usr/bin/env bash
# Does the PMS's part and no more: lays out the LorvaZa folder that spider.config names, with
# CONFIG.FPW, the interface folder and its stylesheets, the export avail_S.csv and the flag files.
# Run it after the build; it reads spider.config from the build output.
set -e
here=$(cd "$(dirname "$0")" && pwd)
out="$here/../src/bin/Debug/net48"
root=$(sed -n 's/^localPath=//p' "$out/spider.config")
root=${root%/}
ifc="$root/ifc/internet/spider"
mkdir -p "$ifc/xml" "$ifc/xslt"
cp "$out"/xslt/*.xslt "$ifc/xslt/"
echo "Default=$root" > "$root/CONFIG.FPW"
cp "$here/avail_S.csv" "$ifc/"
touch "$ifc/room_U.dat" "$ifc/price_U.dat" "$ifc/restrict_U.dat"
echo "PMS-Export in $ifc"
