#!/usr/bin/env bash
# Installs Debian's rabbitmq-server if missing, starts it on 127.0.0.1 (no systemd needed) and adds the user
# welbelio / welbelio that the MQClient test connects as. Idempotent; waits at most about 3 minutes for the node.
set -euo pipefail
export PATH="$PATH:/usr/sbin"
mkdir -p /etc/rabbitmq
cat > /etc/rabbitmq/rabbitmq-env.conf <<'CONF'
NODENAME=rabbit@localhost
NODE_IP_ADDRESS=127.0.0.1
SERVER_ADDITIONAL_ERL_ARGS="-kernel inet_dist_use_interface {127,0,0,1}"
CONF
if ! command -v rabbitmq-server >/dev/null; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq -o Dpkg::Options::=--force-confold rabbitmq-server >/dev/null
fi
export ERL_EPMD_ADDRESS=127.0.0.1
if ! rabbitmqctl -q status >/dev/null 2>&1; then
  rabbitmq-server -detached
fi
timeout 180 bash -c 'until rabbitmqctl -q await_startup --timeout 60 >/dev/null 2>&1; do sleep 2; done' || true
rabbitmqctl -q await_startup --timeout 10
rabbitmqctl -q add_user welbelio welbelio 2>/dev/null || rabbitmqctl -q change_password welbelio welbelio
rabbitmqctl -q set_permissions -p / welbelio '.*' '.*' '.*'
