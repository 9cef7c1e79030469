<?xml version="1.0" encoding="utf-8"?>
<!-- Turns the temporary log of one conversion into the log shown beside the destination file: a
     "log" element holding a Success or an Error line (source and destination first, then the
     message that places them at {0} and {1}) and, under Info, the issues found in the regions. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="xml" indent="yes" />

  <xsl:template match="/ConversionLog">
    <log Date="{@Date}">
      <xsl:variable name="data" select="WorksheetData" />
      <xsl:choose>
        <xsl:when test="Worksheet/Errors/FatalError">
          <xsl:for-each select="Worksheet/Errors/FatalError">
            <Error Source="{$data/@Source}" Destination="{$data/@Destination}"
                   locString="{{0}} was not converted to {{1}}: {@Text}" />
          </xsl:for-each>
        </xsl:when>
        <xsl:otherwise>
          <Success Source="{$data/@Source}" Destination="{$data/@Destination}"
                   locString="{{0}} was converted to {{1}}." SourceVersion="{$data/@SourceVersion}" />
        </xsl:otherwise>
      </xsl:choose>
      <xsl:if test="Worksheet/RegionIssues/*">
        <Info>
          <xsl:copy-of select="Worksheet/RegionIssues/*" />
        </Info>
      </xsl:if>
    </log>
  </xsl:template>
</xsl:stylesheet>
