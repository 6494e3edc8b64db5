#!/bin/bash
# 安装构建和运行所需的 Debian 软件包(已安装则跳过)
need=""
for p in mono-devel libgdiplus xvfb xauth fonts-wqy-zenhei gcc make sqlite3 libsqlite3-0; do
  dpkg -s $p >/dev/null 2>&1 || need="$need $p"
done
[ -z "$need" ] && exit 0
apt-get update -qq && DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $need >/dev/null
