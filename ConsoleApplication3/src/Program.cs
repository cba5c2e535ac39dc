using System;
using System.Threading;


using Test;

namespace ConsoleApplication3
{
    class Program
    {
        static private void Main(string[] args)
        {
            int[] tval = new int[24];
            bool isinit = false;
            bool start = false;

            int channel, round;

            Thread.CurrentThread.Name = "Primary";

            //Run Fpga.start on the second thread
            Startprimary cmd = new Startprimary();
            Thread isstart = new Thread(cmd.Start);
            // Background, so a still-running start call cannot keep the process alive after Main
            // returns.
            isstart.IsBackground = true;
            isstart.Start();
            Thread.Sleep(1000);

            // Fpga initialisation test
            Fpga.state(out start, out isinit,LVEnum_2.read);
            // Waits until both flags are true; with no timeout, this loops forever if the card
            // never reports ready.
            while((!start) || (!isinit))
            {
                Thread.Sleep(100);
                Fpga.state(out start, out isinit, LVEnum_2.read);
            }

            Console.WriteLine("initial done!!!!!!");

            //commit the stop(Enum 3) to start the measurement of delay,
            //repeat it 9 times
            Fpga.commitstop(LVEnum_1.commit, 0, 1);

            // 9 rounds of 16 channels give 144 reads, with at least 1.44 s of 10 ms pauses.
            for (round = 0; round < 9; round++)
            {
                for (channel = 0; channel < 16; channel++)
                {
                    //Read the measurement value from the fifo of the channel
                    Fpga.readchannel(out tval[channel], LVEnum_3.read, channel);

                    // A raw value of 20 means 100 ns.
                    Console.WriteLine("Delay between Channel " + channel + ": " + tval[channel] + " x 5ns");
                    Thread.Sleep(10);
                }
                
            }
            
            //finished the measurement, close the fpga
            Fpga.commitstop(LVEnum_1.stop, 1,1);

            Console.WriteLine(isstart.ThreadState);
            isstart.Abort();

            Console.ReadKey();
        }
    }

    public class Startprimary
    {
        public string resourcename = "RIO2";
        public void Start()
        {
            //start fpga
            Fpga.start(resourcename);

        }

    }
}
