/*
 * Looks up Windows services by exact name through ServiceController.GetServices, then reports on,
 * starts or stops the first match. Any exception becomes a false result. Each method enumerates
 * all services again on every call and keeps no state, so calls can come in any order.
 * StartService and StopService block for up to 30 seconds waiting for the target status, while
 * StopService2 returns as soon as the stop request is sent.
 */
using System;
using System.ServiceProcess;
using System.Management;  



namespace dranovex
{
    public class ServicesHelper
    {


        //检查服务名为ServiciName的服务是否已经安装
        public  static bool ISWindowsServiceInstalled(string serviceName)
        {
            // The name check is case-sensitive equality, so a name that differs from the installed
            // one only in letter case gives false.
            try
            {
                ServiceController[] services = ServiceController.GetServices();
                foreach (ServiceController s in services)
                {
                    if (s.ServiceName == serviceName)
                    {
                        return true;
                    }
                }
                return false;
            }
            catch
            {
                // Any failure while enumerating, such as lacking access rights, is reported the
                // same as a service that is not installed.
                return false;
            }
        }




        //启动服务
        public static bool StartService(string serviceName)
        {

            try
            {
                System.ServiceProcess.ServiceController[] services = System.ServiceProcess.ServiceController.GetServices();
                foreach (System.ServiceProcess.ServiceController s in services)
                {
                    if (s.ServiceName == serviceName)
                    {
                        // Start throws InvalidOperationException when the service is already
                        // running, so calling this on a running service lands in the catch and
                        // returns false.
                        s.Start();
                        // If Running is not reached within 30 seconds, WaitForStatus throws and
                        // the catch returns false, even though the start request may still
                        // complete later.
                        s.WaitForStatus(System.ServiceProcess.ServiceControllerStatus.Running, new TimeSpan(0, 0, 30));
                        return true;

                    }
                }
                // Reached only when no installed service has this exact name.
                return false;
            }
            catch
            {

                return false;
            }
        }



        //停止指定服务
        public static bool StopService(string serviceName)
        {
            try
            {
                System.ServiceProcess.ServiceController[] services = System.ServiceProcess.ServiceController.GetServices();
                foreach (System.ServiceProcess.ServiceController s in services)
                {
                    if (s.ServiceName == serviceName)
                    {
                        // Stop throws if the service is already stopped or does not accept stop
                        // requests; the catch then returns false.
                        s.Stop();
                        s.WaitForStatus(System.ServiceProcess.ServiceControllerStatus.Stopped, new TimeSpan(0, 0, 30));
                        return true;

                    }
                }
            }
            catch
            {
                return false;
            }

            // Reached only when no installed service has this exact name.
            return false;
        }



        public static bool StopService2(string serviceName)
        {
            try
            {
                System.ServiceProcess.ServiceController[] services = System.ServiceProcess.ServiceController.GetServices();
                foreach (System.ServiceProcess.ServiceController s in services)
                {
                    if (s.ServiceName == serviceName)
                    {
                        // Returns true once the stop request is issued, without checking that the
                        // service really stopped; ISStart can confirm it afterwards.
                        s.Stop();
                        return true;

                    }
                }
            }
            catch
            {
                return false;
            }

            return false;
        }



        public static bool ISStart(string serviceName)
        {
            bool isStart = false;
            try
            {
                System.ServiceProcess.ServiceController[] services = System.ServiceProcess.ServiceController.GetServices();
                foreach (System.ServiceProcess.ServiceController s in services)
                {
                    if (s.ServiceName == serviceName)
                    {
                        // Stopped or StopPending gives false; Running, StartPending or
                        // ContinuePending gives true; Paused and other states also give false, as
                        // does a missing service or any exception.
                        if (s.Status == System.ServiceProcess.ServiceControllerStatus.Stopped || s.Status == System.ServiceProcess.ServiceControllerStatus.StopPending)
                        {
                            isStart = false;
                            break;
                        }

                        if (s.Status == System.ServiceProcess.ServiceControllerStatus.Running || s.Status == System.ServiceProcess.ServiceControllerStatus.StartPending || s.Status == System.ServiceProcess.ServiceControllerStatus.ContinuePending)
                        {
                            isStart = true;
                            break;
                        }

                        // Any other status, such as Paused, leaves isStart false and ends the scan
                        // at the first match.
                        break;
                    }
                }
            }
            catch
            {
            }

            return isStart;
        }




    }
}
