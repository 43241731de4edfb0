#!/usr/bin/env bash
# Runs AssemblyToHtml in its build folder, where the wrapper's DLL under
# C:\SharperCV\openCVWrapper\bin\debug\ links to the wrapper's build output; it writes
# C:\temp\test.html and C:\temp\test.xml there.
set -e
here=$(cd "$(dirname "$0")" && pwd)
cd "$here/bin/Debug"
ln -sf "$here/../openCVWrapper/bin/debug/OpenCVWrapper.dll" 'C:\SharperCV\openCVWrapper\bin\debug\OpenCVWrapper.dll'
mono AssemblyToHtml.exe
