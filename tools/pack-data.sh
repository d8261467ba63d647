#!/bin/sh
# Packs Assets/editordata (tables, scene configs, Lua scripts) into Assets/StreamingAssets/data/*.package and
# script/all_scrpt_in_one.package with the project's own code (tools/PackData.cs). Run from anywhere after
# changing a table source or a script.
set -e
cd "$(dirname "$0")/.."
dotnet build GameMain/GameMain.csproj -v q -nologo
out=GameMain/bin/Debug/net48
mcs -nologo -out:$out/PackData.exe -r:$out/GameMain.dll -r:$out/Boot.dll -r:$out/UnityEngine.dll -r:$out/Plugins.dll tools/PackData.cs
mono $out/PackData.exe
rm -f $out/PackData.exe
ls -l Assets/StreamingAssets/data/*.package Assets/StreamingAssets/script/*.package
