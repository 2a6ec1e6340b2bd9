// The tests read the stand-in's internal state (an animator's state, a body's contacts).
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Game.Tests")]
