using System.Runtime.CompilerServices;

// The shared test project drives the internal sign-in class (LogIn) and the exporters as the program does.
[assembly: InternalsVisibleTo("NorviTra.Tests")]
