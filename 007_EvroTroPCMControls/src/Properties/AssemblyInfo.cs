// The chooser form's choices and pick are internal: its example and the tests set and read them.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("PCMControlsExample")]
[assembly: InternalsVisibleTo("Tests")]
