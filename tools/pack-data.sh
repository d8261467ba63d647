#!/bin/sh
# Packs Assets/editordata (tables, scene configs) into Assets/StreamingAssets/data/*.package with
# the project's own code (tools/PackData.cs). Run from anywhere after changing a table source.
set -e
cd "$(dirname "$0")/.."
dotnet build GameMain/GameMain.csproj -v q -nologo
out=GameMain/bin/Debug/net48
mcs -nologo -out:$out/PackData.exe -r:$out/GameMain.dll -r:$out/Boot.dll -r:$out/UnityEngine.dll -r:$out/Plugins.dll tools/PackData.cs
mono $out/PackData.exe
rm -f $out/PackData.exe
ls -l Assets/StreamingAssets/data/*.package
