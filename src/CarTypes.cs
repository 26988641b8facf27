/*
 * One row of the car model dataset (make, model, body category, year) and the dataset's wrapper
 * object, whose results list CarAutoModels reads and appends to.
 */
using System.Collections.Generic;

namespace AutoScrape
{
	public class CarType
	{
		public string Make { get; set; }
		public string Model { get; set; }
		public string Category { get; set; }
		public int Year { get; set; }
	}

	public class CarTypes
	{
		public List<CarType> results { get; set; } = new List<CarType>();
	}
}
