/*
 * Prints the greeting for "world" to the console.
 */
using System;

namespace Sample
{
	class Program
	{
		static void Main()
		{
			Console.WriteLine(new Model.Greeting("world").Text);
		}
	}
}
