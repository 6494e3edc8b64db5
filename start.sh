#!/bin/bash
# 启动: 先起服务器替身, 再在程序目录中启动程序(无显示时用 Xvfb)
cd "$(dirname "$0")" || exit 1
# 构建进程不常驻: 程序启动时遍历进程, 正在退出的进程会使 Mono 读进程名失败
for p in src/shuitongapp.csproj stubs/Server/FkServer.csproj; do
  dotnet build $p -nologo -v q -nodeReuse:false -p:UseSharedCompilation=false >/dev/null || exit 1
done
mono stubs/Server/bin/Debug/net48/FkServer.exe &
server=$!
trap 'kill $server' EXIT
[ -f bin/setting.xml ] || echo "<setting><BjgsSoftwarePath>$PWD/stubs/bjgs</BjgsSoftwarePath></setting>" > bin/setting.xml
cd bin && export MONO_IOMAP=all
if [ -n "$DISPLAY" ]; then mono shuitongapp.exe; else xvfb-run -a mono shuitongapp.exe; fi
