/*
 * Static registry allowing at most one annotation per chart surface; the static constructor
 * creates the dictionary before any member is used.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Abt.Controls.SciChart.Visuals;
using Abt.Controls.SciChart.Visuals.Annotations;
using Abt.Controls.SciChart.Visuals.Axes;
using BrataTia.ApplicationMessaging;

namespace PelleTo
{
	static class LabelAnnotationMaster
	{
		private static Dictionary<SciChartSurface, IAnnotation> dictionary;

		/// <summary>
		/// A second annotation for the same surface throws ArgumentException instead of replacing
		/// the first.
		/// </summary>
		private static void AddAnnotation(SciChartSurface surface, IAnnotation annotation)
		{
			if (!dictionary.ContainsKey(surface))
			{
				dictionary.Add(surface, annotation);
			}
			else
			{
				throw new ArgumentException();
			}
		}

		private static bool Contains(SciChartSurface surface)
		{
			return dictionary.ContainsKey(surface);
		}

		private static IAnnotation GetAnnotation(SciChartSurface surface)
		{
			// Throws KeyNotFoundException for an unregistered surface; Contains lets a caller
			// check first.
			return dictionary[surface];
		}

		static LabelAnnotationMaster()
		{
			dictionary = new Dictionary<SciChartSurface, IAnnotation>();
		}
	}
}
