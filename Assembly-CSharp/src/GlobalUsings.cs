// As in Unity, Object and Random name the engine's types where a file also imports System.
global using Object = UnityEngine.Object;
global using Random = UnityEngine.Random;
global using AOT;
