// The short example of the library parts: `dotnet run --project host -- library`.
using System;

public static class Library {

	public static void Run() {
	}
}
