[assembly: DraveRia.ExtraVersionInformation("1.0.0.0")]
