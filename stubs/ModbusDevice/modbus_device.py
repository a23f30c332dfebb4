# Stand-in for the Modbus TCP controller the runtime talks to: holding registers served by Debian's python3-pymodbus.
"""Modbus TCP device stand-in.

usage: /usr/bin/python3 modbus_device.py [--host HOST] [--port PORT] [--set REGISTER=VALUE ...] [--commands]

Serves holding registers 0..99 (all 0 unless --set) on HOST:PORT (localhost:5020 by default),
any unit id. Prints "ready" once it accepts connections. With --commands it reads lines from
stdin: "get R" answers the value of register R, "set R V" sets it and answers "ok"; it stops
when stdin closes. Without --commands it serves until it is killed.
"""
import argparse
import asyncio
import logging
import socket
import sys
import threading
import time

from pymodbus.datastore import ModbusSequentialDataBlock, ModbusServerContext, ModbusSlaveContext
from pymodbus.server import StartAsyncTcpServer

HOLDING = 3  # function code that selects the holding registers of the data store


def main():
    parser = argparse.ArgumentParser()
    parser.add_argument("--host", default="localhost")
    parser.add_argument("--port", type=int, default=5020)
    parser.add_argument("--set", action="append", default=[], metavar="REGISTER=VALUE")
    parser.add_argument("--commands", action="store_true")
    args = parser.parse_args()
    logging.getLogger("pymodbus").setLevel(logging.CRITICAL)

    slave = ModbusSlaveContext(hr=ModbusSequentialDataBlock(0, [0] * 100), zero_mode=True)
    for item in args.set:
        register, value = item.split("=")
        slave.setValues(HOLDING, int(register), [int(value)])
    context = ModbusServerContext(slaves=slave, single=True)

    threading.Thread(
        target=lambda: asyncio.run(StartAsyncTcpServer(context=context, address=(args.host, args.port))),
        daemon=True).start()
    wait_until_listening(args.host, args.port)
    print("ready", flush=True)

    if not args.commands:
        while True:
            time.sleep(3600)
    for line in sys.stdin:
        words = line.split()
        if len(words) == 2 and words[0] == "get":
            print(slave.getValues(HOLDING, int(words[1]))[0], flush=True)
        elif len(words) == 3 and words[0] == "set":
            slave.setValues(HOLDING, int(words[1]), [int(words[2])])
            print("ok", flush=True)
        else:
            print("?", flush=True)


def wait_until_listening(host, port):
    for _ in range(100):
        try:
            socket.create_connection((host, port), timeout=1).close()
            return
        except OSError:
            time.sleep(0.05)
    sys.exit("device: not listening on %s:%d" % (host, port))


if __name__ == "__main__":
    main()
