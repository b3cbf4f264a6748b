/*
 * Builds one Car record per garage index, with every part tier filled in, so the menu garage and
 * each level scene build the same car for the same index. Make reads nothing but its index and
 * returns new objects on each call; the menu passes 0..6 directly, and a level passes the number
 * parsed from its saved car name minus one.
 */
using Assets._Scripts.DataModel;

namespace Example
{
    /// <summary>
    /// The seven cars' inspector data (made up): part tiers with base costs, which GaragePanel
    /// scales by each car's GoldCoefficient, and stats the level's car drives with. Shared by the
    /// menu and the level scenes. Later cars are a little faster and stronger.
    /// </summary>
    internal static class Cars
    {
        /// <summary>A fresh Car1..Car7 (index 0..6) with its parts; installed ids as on a fresh save.</summary>
        public static Car Make(int index)
        {
            // k grows the hull and the motor stats linearly with the index: Car1 (index 0) gets k
            // = 1 and hp 100, and Car7 (index 6) gets k = 1.6, hp 160 and a first motor tier with
            // maxSpeed 16 and acceleration 12.8. No other part uses k, so tires, tanks, nitros,
            // guns, rockets and baffles are the same on every car.
            var k = 1 + index * 0.1f;
            // Motor, tires and gas tank start on id 0, the free first entry of their four-tier
            // arrays. The optional parts start on -1, which lies outside their three-entry arrays,
            // whose indices run 0 to 2. The rocket tiers here set no cost.
            return new Car
            {
                name = "Car" + (index + 1),
                level = index,
                hp = 100 * k,
                mass = 1,
                MotorId = 0,
                TiresId = 0,
                GasTankId = 0,
                NitroId = -1,
                GunId = -1,
                RocketId = -1,
                BaffleId = -1,
                motors = new[]
                {
                    new Motor { name = "Motor", cost = 0, maxSpeed = 10 * k, acceleration = 8 * k, gasMileage = 1 },
                    new Motor { name = "Motor", cost = 150, maxSpeed = 12 * k, acceleration = 10 * k, gasMileage = 0.9f },
                    new Motor { name = "Motor", cost = 400, maxSpeed = 14 * k, acceleration = 12 * k, gasMileage = 0.8f },
                    new Motor { name = "Motor", cost = 900, maxSpeed = 16 * k, acceleration = 15 * k, gasMileage = 0.7f },
                },
                tireses = new[]
                {
                    new Tires { name = "Tires", cost = 0, mass = 0.2f, tiresKof = 0.3f },
                    new Tires { name = "Tires", cost = 120, mass = 0.2f, tiresKof = 0.5f },
                    new Tires { name = "Tires", cost = 300, mass = 0.2f, tiresKof = 0.6f },
                    new Tires { name = "Tires", cost = 700, mass = 0.2f, tiresKof = 0.7f },
                },
                gasTanks = new[]
                {
                    new GasTank { name = "GasTank", cost = 0, capacity = 20 },
                    new GasTank { name = "GasTank", cost = 130, capacity = 30 },
                    new GasTank { name = "GasTank", cost = 350, capacity = 40 },
                    new GasTank { name = "GasTank", cost = 800, capacity = 50 },
                },
                nitros = new[]
                {
                    new Nitro { name = "Nitro", cost = 100, addinionVelocity = 3, time = 2 },
                    new Nitro { name = "Nitro", cost = 300, addinionVelocity = 4, time = 3 },
                    new Nitro { name = "Nitro", cost = 700, addinionVelocity = 5, time = 4 },
                },
                guns = new[]
                {
                    new Gun { name = "Gun", cost = 250, bottomAngle = 0.1f, uperAngle = 0.3f, distance = 10, reload = 0.5f, bulletCount = 20 },
                    new Gun { name = "Gun", cost = 600, bottomAngle = 0.1f, uperAngle = 0.3f, distance = 12, reload = 0.4f, bulletCount = 30 },
                    new Gun { name = "Gun", cost = 1200, bottomAngle = 0.1f, uperAngle = 0.3f, distance = 15, reload = 0.3f, bulletCount = 40 },
                },
                rockets = new[]
                {
                    new Gun { name = "Rocket", distance = 8, reload = 2, bulletCount = 3 },
                    new Gun { name = "Rocket", distance = 10, reload = 1.5f, bulletCount = 5 },
                    new Gun { name = "Rocket", distance = 12, reload = 1, bulletCount = 7 },
                },
                buffers = new[]
                {
                    new Baffle { name = "Baffle", cost = 200, bafflePerset = 0.3f, damageScale = 1.2f },
                    new Baffle { name = "Baffle", cost = 500, bafflePerset = 0.5f, damageScale = 1.5f },
                    new Baffle { name = "Baffle", cost = 1000, bafflePerset = 0.7f, damageScale = 2 },
                },
                transmission = new Transmission(),
            };
        }
    }
}
