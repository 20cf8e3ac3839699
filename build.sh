#!/usr/bin/env bash
# Builds the whole solution (.NET SDK, net48 reference assemblies) and runs every test under Mono.
set -euo pipefail
cd "$(dirname "$0")"
export DOTNET_CLI_TELEMETRY_OPTOUT=1 DOTNET_NOLOGO=1 MONO_IOMAP=all
dotnet build PrinoVex.slnx -c Release -nologo -v q
cd tests/PrinoVex.Tests/bin/Release/net48
set +e
mono xunit.console.exe PrinoVex.Tests.dll -noshadow -parallel none 2>&1 | tee xunit.out
rc=${PIPESTATUS[0]}
set -e
# The plain closing line: N passed, N failed, N skipped.
awk '/Total: /{gsub(",","");for(i=1;i<=NF;i++){if($i=="Total:")t=$(i+1);if($i=="Errors:")e=$(i+1);if($i=="Failed:")f=$(i+1);if($i=="Skipped:")s=$(i+1)}} END{print "xunit: " t-f-s-e " passed, " f+e " failed, " s " skipped"}' xunit.out
exit $rc
