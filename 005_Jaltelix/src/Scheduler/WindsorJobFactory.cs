/*
 * Lets Quartz build each job by resolving its JobType from the Windsor kernel, so job constructors
 * receive their dependencies; ReturnJob hands the instance back to the kernel to be released.
 */
using System;
using Quartz;
using Quartz.Spi;
using Castle.MicroKernel;

namespace Jaltelix.Scheduler
{
    internal class WindsorJobFactory : IJobFactory
    {
        private readonly IKernel objectFactory;

        public WindsorJobFactory(IKernel objectFactory)
        {
            this.objectFactory = objectFactory;
        }

        public IJob NewJob(TriggerFiredBundle bundle, IScheduler scheduler)
        {
            Type jobType = bundle.JobDetail.JobType;
            return (IJob)this.objectFactory.Resolve(jobType);
        }

        public void ReturnJob(IJob job)
        {
            this.objectFactory.ReleaseComponent(job);
        }
    }
}
