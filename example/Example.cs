/*
 * Prints the ID of a pipeline step opened on the job folder in args[0], then the files requested
 * for the type named in args[1] or else AmxMetadataOnly; an InvalidOperationException prints its
 * message and exits with 1.
 */
#:project ../src/JobRequests.csproj
using System;

using JobRequests;
using Print3d;

var type = args.Length > 1 ? Enum.Parse<RequestDataHelpers.EnumRequestedDataType>(args[1]) : RequestDataHelpers.EnumRequestedDataType.AmxMetadataOnly;
using (var step = new JobRequestsPipelineStep(new JobConfiguratorContext(args[0])))
{
    Console.WriteLine(step.ID);
    try
    {
        foreach (var path in RequestDataHelpers.RequestDataFiles(step.ID, type))
        {
            Console.WriteLine(path);
        }
    }
    catch (InvalidOperationException e)
    {
        Console.WriteLine(e.Message);
        return 1;
    }
}
return 0;
