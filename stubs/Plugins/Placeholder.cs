// Stand-ins for outside libraries: see the README.
