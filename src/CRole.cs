// The main role as the charge award items name it.
global using CRole = IcPlayer;
