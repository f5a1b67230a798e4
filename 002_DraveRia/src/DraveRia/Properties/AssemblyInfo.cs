using DraveRia;

[assembly: ExtraVersionInformation("1.0.0.0")]
