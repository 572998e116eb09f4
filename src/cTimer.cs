/*
 * Counts down time held internally in milliseconds but read and written in seconds. Update
 * subtracts the elapsed milliseconds and clamps at zero, which GetZero then reports.
 */
using Microsoft.Xna.Framework;

public class cTimer
{
    private float actualTime;

    public cTimer()
    {
        this.actualTime = 0;
    }


    #region Propiedades
    public float ActualTime
    {
        get { return this.actualTime / 1000.0f; }
        set
        {
            // Only raises the remaining time; with 5 s left, setting 3 is ignored.
            if((value * 1000.0f) >= this.actualTime)
                this.actualTime = value * 1000; 
        }
    }
    #endregion

    #region Metodos
    public bool GetZero()
    {
        return (this.actualTime == 0.0f);
    }

    public void Update(GameTime gameTime)
    {
        this.actualTime -= gameTime.ElapsedGameTime.Milliseconds;
        if (this.actualTime <= 0)
            this.actualTime = 0;
    }
    #endregion
}
