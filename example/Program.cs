// The start: builds the test's scene, plays the commands read from standard input and prints the
// result panel.
Scene scene = new Scene(args);
scene.Run(System.Console.In);
scene.PrintResults();
