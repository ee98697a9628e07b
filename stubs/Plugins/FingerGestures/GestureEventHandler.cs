// Stand-in for the FingerGestures 2.x recognizer event delegate: a handler receiving the recognizer that fired.
using System;

public delegate void GestureEventHandler<T>(T source);
