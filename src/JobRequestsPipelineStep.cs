/*
 * Wraps a job I/O hub created from the configurator context, disposes it once, and exposes the
 * hub's string form as ID.
 */
using System;

using Print3d;

namespace JobRequests
{
    public sealed class JobRequestsPipelineStep : IDisposable
    {
        private JobIOHub _ioHub;

        public JobRequestsPipelineStep(IJobConfiguratorContext context)
        {
            _ioHub = new JobIOHub(context);
        }

        public void Dispose()
        {
            if (_ioHub != null)
            {
                _ioHub.Dispose();
                // Clearing the field makes a repeated Dispose call do nothing.
                _ioHub = null;
            }
        }

        public string ID { get { return _ioHub.ToString(); } }
    }
}
