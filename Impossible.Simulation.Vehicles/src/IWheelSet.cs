using System.Collections.Generic;

namespace Impossible.Simulation.Vehicles
{
	/// <summary>
	/// The wheels a drivetrain powers; it splits the drive between them by Count.
	/// </summary>
	public interface IWheelSet : IEnumerable<Wheel>
	{

		int Count { get; }

	}
}
