#!/usr/bin/env bash
# Opens xmldoc2html in its build folder, where the names it reads (the wrapper's XML and DLL under
# C:\SharperCV\openCVWrapper\bin\debug\) link to the wrapper's build output; a click on its button
# writes C:\SharperCV\docs\SharperCV.html there.
set -e
here=$(cd "$(dirname "$0")" && pwd)
cd "$here/bin/Debug"
for f in OpenCVWrapper.xml OpenCVWrapper.dll; do
    ln -sf "$here/../openCVWrapper/bin/debug/$f" "C:\\SharperCV\\openCVWrapper\\bin\\debug\\$f"
done
mono xmldoc2html.exe
