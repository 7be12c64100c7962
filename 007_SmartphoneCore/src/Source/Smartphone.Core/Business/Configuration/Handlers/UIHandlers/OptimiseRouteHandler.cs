/*
 * Sends jobs read from a JSON array in the context to a registered CoPilot provider for route
 * optimisation, then writes the optimised job list back into the context. SharedHandlerImpl drives
 * the flow: GetOptimisationRequest builds the request from the start and end positions and per-job
 * values, then the provider call runs. The outcome goes to CallSuccessHandlers or to
 * CallFailureHandlers. Each job's ID, address and time window come from selectors evaluated while
 * that job is the context's current item. Every failure path records an OptimisationResult and
 * returns false.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Smartphone.Core.Business.Configuration.Actions;
using Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.UIHandlers
{
	public class OptimiseRouteHandler : SharedActionHandler
	{
		public string StartPositionName { get; set; }
		public string EndPositionName { get; set; }
		public string JobsCollectionName { get; set; }

		public int TimeoutMS { get; set; }
		public IPropertyGenerator IDSelector { get; set; }
		public IPropertyGenerator StreetSelector { get; set; }
		public IPropertyGenerator CitySelector { get; set; }
		public IPropertyGenerator StateSelector { get; set; }
		public IPropertyGenerator PostcodeSelector { get; set; }
		public IPropertyGenerator CountrySelector { get; set; }
		public IPropertyGenerator LatitudeSelector { get; set; }
		public IPropertyGenerator LongitudeSelector { get; set; }
		public IPropertyGenerator StartTimeWindowSelector { get; set; }
		public IPropertyGenerator EndTimeWindowSelector { get; set; }

		public string OptimisedResultProperty { get; set; }
		public string OptimisedJobsProperty { get; set; }
		public List<IDynamicFormActionHandler> SuccessHandlers { get; set; }
		public List<IDynamicFormActionHandler> FailureHandlers { get; set; }

		/// <summary>
		/// Time window values must match this pattern exactly under the invariant culture, and only
		/// their time of day is kept.
		/// </summary>
		public const string DatePattern = "MM/dd/yyyy HH:mm:ss";

		protected override async Task<bool> SharedHandlerImpl(EvaluationContext context)
		{
			ICoPilotProvider copilot = ServiceRegistry.RequestService<ICoPilotProvider>();
			if (copilot == null)
			{
				// With no provider registered, the recorded result is OptNotSetup. The later early
				// failures record Unknown unless the provider returned its own result.
				await CallFailureHandlers(OptimisationResult.OptNotSetup, context);
				return false;
			}

			CoPilotOptimisationRequest request = GetOptimisationRequest(context);
			if (request == null)
			{
				await CallFailureHandlers(OptimisationResult.Unknown, context);
				return false;
			}

			CoPilotOptimisationResponse response = await copilot.OptimiseJobs(request);
			if (response == null || response.Result != OptimisationResult.OK)
			{
				await CallFailureHandlers(response == null ? OptimisationResult.Unknown : response.Result, context);
				return false;
			}

			// A successful response with no job list, or with no property configured to hold it,
			// is still treated as a failure.
			if (response.OptimisedJobs == null || string.IsNullOrEmpty(OptimisedJobsProperty))
			{
				await CallFailureHandlers(OptimisationResult.Unknown, context);
				return false;
			}

			// Each job response is serialised with JToken.FromObject, so the context bag holds
			// plain JSON in the order the provider returned it.
			JArray jobArray = new JArray();
			foreach (OptimisationJobResponse job in response.OptimisedJobs)
			{
				JToken jobToken = JToken.FromObject(job);
				jobArray.Add(jobToken);
			}

			context.UpdateBag(UpdateSource, OptimisedJobsProperty, jobArray);
			// The success handlers' outcome becomes this handler's result. With no success
			// handlers configured, that result is false.
			return await CallSuccessHandlers(context);
		}

		private CoPilotOptimisationRequest GetOptimisationRequest(EvaluationContext context)
		{
			CoPilotOptimisationRequest request = new CoPilotOptimisationRequest();
			request.TimeoutMS = TimeoutMS;

			// The start position must be a JToken, or no request is built. A token lacking
			// Latitude or Longitude still builds a request, with a null StartPosition.
			JToken startPosition = context.GetProperty(StartPositionName, ContextSource) as JToken;
			if (startPosition == null)
				return null;

			request.StartPosition = GetGPSAddresss(startPosition);

			// The end position is optional and stays null when absent.
			JToken endPosition = context.GetProperty(EndPositionName, ContextSource) as JToken;
			if (endPosition != null)
				request.EndPosition = GetGPSAddresss(endPosition);

			// The jobs property must be a JArray. Each element becomes one job request, in the
			// same order.
			JArray jobsArray = context.GetProperty(JobsCollectionName, ContextSource) as JArray;
			if (jobsArray == null)
				return null;

			request.Jobs = new List<OptimisationJobRequest>();
			foreach (JToken jobToken in jobsArray)
			{
				request.Jobs.Add(GetJob(jobToken, context));
			}

			return request;
		}

		private CoPilotAddress GetAddress(JToken token, EvaluationContext context)
		{
			JObjectConditionValueSelector selector = new JObjectConditionValueSelector(token);

			CoPilotAddress address = new CoPilotAddress();

			if (StreetSelector != null)
				address.Street = StreetSelector.ValueAsString(context, ContextSource);

			if (CitySelector != null)
				address.City = CitySelector.ValueAsString(context, ContextSource);

			if (StateSelector != null)
				address.State = StateSelector.ValueAsString(context, ContextSource);

			if (PostcodeSelector != null)
				address.Postcode = PostcodeSelector.ValueAsString(context, ContextSource);

			if (CountrySelector != null)
				address.Country = CountrySelector.ValueAsString(context, ContextSource);

			double lat;
			// double.TryParse here uses the current culture. An unparsable or missing value leaves
			// the coordinate unset rather than failing the job.
			if (LatitudeSelector != null && double.TryParse(LatitudeSelector.ValueAsString(context, ContextSource), out lat))
				address.Latitude = lat;

			double lon;
			if (LongitudeSelector != null && double.TryParse(LongitudeSelector.ValueAsString(context, ContextSource), out lon))
				address.Longitude = lon;

			return address;
		}

		private TimeWindow GetTimeWindow(JToken token, EvaluationContext context)
		{
			// Both selectors are required. If either is missing, or either value fails to parse,
			// the job gets no time window.
			if (StartTimeWindowSelector == null || EndTimeWindowSelector == null)
				return null;

			JObjectConditionValueSelector selector = new JObjectConditionValueSelector(token);
			DateTime startTime;
			if (!DateTime.TryParseExact(StartTimeWindowSelector.ValueAsString(context, ContextSource), DatePattern, CultureInfo.InvariantCulture, DateTimeStyles.None, out startTime))
				return null;

			DateTime endTime;
			// The date part is discarded and the time is rebased onto today, so a value whose time
			// is 09:30:00 becomes 09:30 on the current local day.
			startTime = DateTime.Now.Date.Add(startTime.TimeOfDay);

			if (!DateTime.TryParseExact(EndTimeWindowSelector.ValueAsString(context, ContextSource), DatePattern, CultureInfo.InvariantCulture, DateTimeStyles.None, out endTime))
				return null;
			endTime = DateTime.Now.Date.Add(endTime.TimeOfDay);

			return new TimeWindow() { Start = startTime, End = endTime };

		}

		public CoPilotAddress GetGPSAddresss(JToken token)
		{
			// Reads the "Latitude" and "Longitude" fields as nullable doubles and returns null if
			// either is absent.
			double? latitude = token.Value<double?>("Latitude");
			double? longitude = token.Value<double?>("Longitude");

			if (!latitude.HasValue || !longitude.HasValue)
				return null;

			return new CoPilotAddress()
			{
				Latitude = latitude,
				Longitude = longitude
			};
		}
		private OptimisationJobRequest GetJob(JToken token, EvaluationContext context)
		{
			JObjectConditionValueSelector selector = new JObjectConditionValueSelector(token);

			OptimisationJobRequest job = new OptimisationJobRequest();
			// The job token is the current item only within this block, so the selectors below can
			// read this job's values.
			using (context.WithCurrentItem(token))
			{
				if (IDSelector != null)
					job.WorkOrderId = IDSelector.ValueAsString(context, ContextSource);

				job.Address = GetAddress(token, context);
				job.TimeWindow = GetTimeWindow(token, context);
			}

			return job;
		}

		private async Task<bool> CallSuccessHandlers(EvaluationContext context)
		{
			if (SuccessHandlers != null && SuccessHandlers.Any())
			{
				foreach (IDynamicFormActionHandler handler in this.SuccessHandlers)
				{
					handler.SetProfilerRun(ProfilerRun);
					var result = await handler.CallHandler(new DynamicFormAction(ActionType.Custom), context);
					if (result.Result != HandlerResults.Continue)
						return false;
				}

				return true;
			}

			return false;
		}

		private async Task CallFailureHandlers(OptimisationResult failureResult, EvaluationContext context)
		{
			// The failure result is written before any failure handler runs, so the handlers can
			// read it from OptimisedResultProperty.
			context.UpdateBag(UpdateSource, OptimisedResultProperty, failureResult);
			if (FailureHandlers != null)
			{
				foreach (IDynamicFormActionHandler handler in this.FailureHandlers)
				{
					handler.SetProfilerRun(ProfilerRun);
					var result = await handler.CallHandler(new DynamicFormAction(ActionType.Custom), context);
					// The first failure handler that does not return Continue stops the remaining
					// ones, and the caller still returns false.
					if (result.Result != HandlerResults.Continue)
						return;
				}
			}
		}
	}
}
