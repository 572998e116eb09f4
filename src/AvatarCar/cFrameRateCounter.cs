/*
 * Counts Update calls and, once more than one second of real time has built up, stores the count
 * in framesPerSecond and starts again from zero. Update must be called once per frame.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarCar
{
    public class cFrameRateCounter
    {
        int frames = 0;
        /// <summary>
        /// Stays 0 until the first second has passed.
        /// </summary>
        public int framesPerSecond;
        double accumElapsedTimeSec = 0;

        public cFrameRateCounter()
        {
        }

        public void Update(GameTime gameTime)
        {
            // + tiempo
            accumElapsedTimeSec += gameTime.ElapsedRealTime.TotalSeconds;

            // mira si ya ha pasado un segundo
            if (this.accumElapsedTimeSec > 1)
            {
                this.framesPerSecond = this.frames;	// guarda el numero de frames por seguno
                this.frames = 0;					// resetea el numero de frames
                accumElapsedTimeSec = 0;			// resetea el tiempo acumulado
            }
            else
                this.frames++;
        }
    }
}
