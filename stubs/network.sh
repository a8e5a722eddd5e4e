#!/usr/bin/env bash
# Stand-in for the network that the phone measures, built from this machine (as root): three hosts
# in network namespaces, chained by veth links and routed from here through each other: the Wi-Fi
# router (drb-router, LAN leg), the operator's gateway (drb-operator, two hops away, LINK leg) and
# the web host (drb-web, WEB leg). In each, the kernel's echo answers are off and the echo host
# (echo/EchoHost.cs, under Mono) answers after its delay in ms: DRAREBEX_ROUTER_DELAY (5),
# DRAREBEX_OPERATOR_DELAY (40), DRAREBEX_WEB_DELAY (150). The kernels still answer TTL-limited
# pings with "Time to live exceeded". /system/bin/ping is made a link to this machine's ping. As on
# Android, apps may open ICMP echo sockets: net.ipv4.ping_group_range is set to every group, and
# down puts back the value that up found.
#   stubs/network.sh up     prints the settings to export: eval "$(stubs/network.sh up)"
#   stubs/network.sh down   removes all that up made
set -eu
here=$(cd "$(dirname "$0")" && pwd)
run=/run/drarebex-net

down() {
    for pid in "$run"/*.pid; do
        [ -f "$pid" ] && kill "$(cat "$pid")" 2>/dev/null || true
    done
    for ns in router operator web; do
        ip netns del "drb-$ns" 2>/dev/null || true
    done
    ip link del drb-phone 2>/dev/null || true
    if [ -f "$run/ping_group_range" ]; then
        sysctl -qw net.ipv4.ping_group_range="$(cat "$run/ping_group_range")"
    fi
    if [ -f "$run/made-ping" ]; then
        rm -f /system/bin/ping
        rmdir /system/bin /system 2>/dev/null || true
    fi
    rm -rf "$run"
}

up() {
    down
    mkdir -p "$run"
    sysctl -n net.ipv4.ping_group_range > "$run/ping_group_range"
    sysctl -qw net.ipv4.ping_group_range="0 2147483647"
    mcs -nologo -out:"$run/EchoHost.exe" "$here/echo/EchoHost.cs" >&2
    for ns in router operator web; do
        ip netns add "drb-$ns"
        ip -n "drb-$ns" link set lo up
        ip netns exec "drb-$ns" sysctl -qw net.ipv4.icmp_echo_ignore_all=1 net.ipv4.ip_forward=1
    done
    ip link add drb-phone type veth peer name lan0 netns drb-router
    ip -n drb-router link add wan0 type veth peer name lan0 netns drb-operator
    ip -n drb-operator link add wan0 type veth peer name lan0 netns drb-web
    ip addr add 10.213.1.2/24 dev drb-phone
    ip link set drb-phone up
    ip -n drb-router addr add 10.213.1.1/24 dev lan0
    ip -n drb-router addr add 10.213.2.1/24 dev wan0
    ip -n drb-operator addr add 10.213.2.2/24 dev lan0
    ip -n drb-operator addr add 10.213.3.1/24 dev wan0
    ip -n drb-web addr add 10.213.3.2/24 dev lan0
    for link in drb-router:lan0 drb-router:wan0 drb-operator:lan0 drb-operator:wan0 drb-web:lan0; do
        ip -n "${link%%:*}" link set "${link#*:}" up
    done
    ip route add 10.213.0.0/16 via 10.213.1.1
    ip -n drb-router route add default via 10.213.2.2
    ip -n drb-operator route add 10.213.1.0/24 via 10.213.2.1
    ip -n drb-web route add default via 10.213.3.1
    local delays=(router:"${DRAREBEX_ROUTER_DELAY:-5}" operator:"${DRAREBEX_OPERATOR_DELAY:-40}" web:"${DRAREBEX_WEB_DELAY:-150}")
    for pair in "${delays[@]}"; do
        ip netns exec "drb-${pair%%:*}" setsid mono "$run/EchoHost.exe" "${pair#*:}" </dev/null >/dev/null 2>&1 &
        echo $! > "$run/${pair%%:*}.pid"
    done
    if [ ! -e /system/bin/ping ]; then
        mkdir -p /system/bin
        ln -s "$(command -v ping)" /system/bin/ping
        touch "$run/made-ping"
    fi
    for address in 10.213.1.1 10.213.2.2 10.213.3.2; do
        for try in $(seq 50); do
            ping -c 1 -W 1 "$address" >/dev/null 2>&1 && break
            sleep 0.2
        done
    done
    echo "export ANDROID_NETWORK=WIFI ANDROID_GATEWAY=10.213.1.1 DRAREBEX_WEB_HOST=10.213.3.2"
}

case "${1:-}" in
    up) up ;;
    down) down ;;
    *) echo "usage: $0 up|down" >&2; exit 2 ;;
esac
