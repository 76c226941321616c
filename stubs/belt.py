# stand-in for the breathing belt and its streaming software: serves the readings on standard input,
# one a line, to one client on 127.0.0.1, 50 a second, and ends when its input ends.
# python3 stubs/belt.py [port, 5000 by default]
import socket
import sys
import time

server = socket.create_server(("127.0.0.1", int(sys.argv[1]) if len(sys.argv) > 1 else 5000))
client = server.accept()[0]
try:
	for line in sys.stdin:
		client.sendall(line.encode())
		time.sleep(0.02)
except BrokenPipeError:
	pass  # the game has ended
