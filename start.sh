#!/bin/bash
# 启动: 先起服务器替身, 再在程序目录中启动程序(无显示时用 Xvfb)
cd "$(dirname "$0")" || exit 1
dotnet build src/shuitongapp.csproj -nologo -v q >/dev/null && dotnet build stubs/Server/FkServer.csproj -nologo -v q >/dev/null || exit 1
mono stubs/Server/bin/Debug/net48/FkServer.exe &
server=$!
trap 'kill $server' EXIT
[ -f bin/setting.xml ] || echo "<setting><BjgsSoftwarePath>$PWD/stubs/bjgs</BjgsSoftwarePath></setting>" > bin/setting.xml
cd bin && export MONO_IOMAP=all
if [ -n "$DISPLAY" ]; then mono shuitongapp.exe; else xvfb-run -a mono shuitongapp.exe; fi
