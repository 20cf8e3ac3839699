#!/usr/bin/env bash
# Starts the program under Mono (builds it first when it is not built). Help contents opens
# Help.chm in xchm (MONO_HELP_VIEWER); the web pages go to the IExplore.exe stand-in on PATH.
# Mono's help looks for Help.chm in the current folder, so the program runs from its own.
set -euo pipefail
cd "$(dirname "$0")"
bin=src/PrinoVex/bin/Release/net48
[ -f $bin/PrinoVex.exe ] || dotnet build src/PrinoVex/PrinoVex.csproj -c Release -nologo -v q
export MONO_HELP_VIEWER=xchm MONO_IOMAP=all PATH="$PWD/stubs/IExplore:$PATH"
cd $bin
exec mono PrinoVex.exe "$@"
