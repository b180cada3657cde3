<?xml version="1.0" encoding="utf-8"?>
<!-- One RuleMessage per merged Restriction row; the bare elements go between the RuleMessages tags. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="xml" indent="yes"/>
  <xsl:template match="/">
    <xsl:for-each select="*/Restriction">
      <RuleMessage>
        <StatusApplicationControl Start="{von}" End="{bis}" InvTypeCode="{typcode}" InvType="{typ}" RatePlanCode="{preiscode}"/>
        <BookingRules>
          <BookingRule>
            <LengthsOfStay>
              <LengthOfStay MinMaxMessageType="{lengthofstay}" Time="{days}"/>
            </LengthsOfStay>
            <RestrictionStatus Restriction="{restriction}" Status="{status}"/>
          </BookingRule>
        </BookingRules>
      </RuleMessage>
    </xsl:for-each>
  </xsl:template>
</xsl:stylesheet>
