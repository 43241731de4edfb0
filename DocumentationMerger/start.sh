#!/usr/bin/env bash
# Runs the merger in its build folder on the sample inputs in sample/. Its Windows paths
# (C:\Temp\..., C:\SharperCV\doc\) are plain file names there: the inputs are copied under those
# names (the merger rewrites the mapping files it reads) and the NDoc folder is linked.
set -e
here=$(cd "$(dirname "$0")" && pwd)
cd "$here/bin/Debug"
for f in "$here"/sample/*.*; do cp "$f" "C:\\Temp\\${f##*/}"; done
ln -sfn "$here/sample/doc" 'C:\SharperCV\doc\'
mono DocumentationMerger.exe
