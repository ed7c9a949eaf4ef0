#!/usr/bin/env bash
# Installs what the build, the content pipeline and a run without display or sound card need
# (Debian 12, aarch64 or x86-64), and makes the links of ../shared/NOTES.md. Only what is missing.
set -euo pipefail
cd "$(dirname "$0")"
packages="libsdl2-2.0-0 libopenal1 libopenal-dev libgl1 libgl1-mesa-dri xvfb xauth libfreeimage-dev
 fontconfig libfreetype-dev fonts-dejavu-core ffmpeg libassimp5"
missing=""
for p in $packages; do
	dpkg-query -W -f='${Status}' "$p" 2>/dev/null | grep -q "install ok installed" || missing="$missing $p"
done
if [ -n "$missing" ]; then
	apt-get update -qq
	DEBIAN_FRONTEND=noninteractive apt-get install -y -qq --no-install-recommends $missing
fi
# mgcb looks for mgcb-ffprobe and mgcb-ffmpeg on PATH or in the content folder
for tool in ffprobe ffmpeg; do
	[ -e "Content/mgcb-$tool" ] || ln -s "/usr/bin/$tool" "Content/mgcb-$tool"
done
# The tool's bundled libassimp needs a newer glibc: point it at Debian's
multiarch=$(gcc -print-multiarch 2>/dev/null || echo "$(uname -m)-linux-gnu")
case "$(uname -m)" in aarch64) rid=linux-arm64 ;; *) rid=linux-x64 ;; esac
assimp=".mgcb/.store/dotnet-mgcb/3.8.3/dotnet-mgcb/3.8.3/tools/net8.0/any/runtimes/$rid/native/libassimp.so"
[ -e .mgcb/mgcb ] || dotnet tool install dotnet-mgcb --version 3.8.3 --tool-path .mgcb >/dev/null
if [ -e "$assimp" ] && [ ! -L "$assimp" ]; then
	ln -sf "/usr/lib/$multiarch/libassimp.so.5" "$assimp"
fi
